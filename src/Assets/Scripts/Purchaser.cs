/*
 * Sells and restores store subscriptions through Unity IAP and records the outcome in PlayerPrefs.
 * Start calls InitializePurchasing once, which registers seven subscription products for the Apple
 * and Google stores. The store then calls back OnInitialized, which caches five localized prices
 * and scans existing receipts through CheckIfSubscriptionIsActive. BuySubscription maps a button
 * index to a product and starts a purchase, whose result arrives in ProcessPurchase or
 * OnPurchaseFailed. ProcessPurchase, the receipt scan and comparedate all write the same keys
 * (101profitness, 101fitness_bonus_to_apply, 101fitness_order_info) and may load the main scene.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using I2.Loc;
using System.Globalization;

public class Purchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Each product ID is used as both the generic and the store-specific ID on both stores, and
    /// each selects one 101fitness_bonus_to_apply value in ProcessPurchase,
    /// CheckIfSubscriptionIsActive and comparedate; for example oneYearSubscription stores 12 and
    /// promo1monthSubscription stores 0.
    /// </summary>
    static string oneMonthSubscription = "101fitnessonemonthsubscription";
    static string threeMonthSubscription = "101fitnesstwomonthsubscription";
    static string oneYearSubscription = "101fitnessoneyearsubscription";
    static string promo1monthSubscription = "fitness101protwomonths";
    static string promodiscover = "101fitnessdiscover";
    static string promo12monthSubscriptiontrial = "101fitness12monthstrial";
    static string threeMonthSubscription1free = "101fitness1week3monthpromo";

    /// <summary>
    /// Set only in OnInitialized and static, so every instance of this component shares them and a
    /// later instance's Start skips a second UnityPurchasing.Initialize.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;
    /// <summary>
    /// Optional wait indicator; it is hidden after a purchase completes or fails, or when a
    /// purchase cannot start because the store is not initialized.
    /// </summary>
    public GameObject objwait;
    public GameObject objtext;
    public GameObject objparent;

    void Start()
    {
        // This checks only the controller, while IsInitialized also requires the extension
        // provider; OnInitialized assigns both together.
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        // Every product registered here must keep its ID, because OnInitialized looks five of them
        // up with WithID and reads metadata from the result without a null check.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.Configure<IGooglePlayConfiguration>().SetPublicKey("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
        builder.AddProduct(oneMonthSubscription, ProductType.Subscription, new IDs
         {
             { oneMonthSubscription, AppleAppStore.Name },
             { oneMonthSubscription, GooglePlay.Name },
         });
        builder.AddProduct(threeMonthSubscription, ProductType.Subscription, new IDs
         {
             { threeMonthSubscription, AppleAppStore.Name },
             { threeMonthSubscription, GooglePlay.Name },
         });
        builder.AddProduct(oneYearSubscription, ProductType.Subscription, new IDs
         {
             { oneYearSubscription, AppleAppStore.Name },
             { oneYearSubscription, GooglePlay.Name },
         });
        builder.AddProduct(promo1monthSubscription, ProductType.Subscription, new IDs
         {
             { promo1monthSubscription, AppleAppStore.Name },
             { promo1monthSubscription, GooglePlay.Name },
         });
        builder.AddProduct(promo12monthSubscriptiontrial, ProductType.Subscription, new IDs
         {
             { promo12monthSubscriptiontrial, AppleAppStore.Name },
             { promo12monthSubscriptiontrial, GooglePlay.Name },
         });
        builder.AddProduct(promodiscover, ProductType.Subscription, new IDs
         {
             { promodiscover, AppleAppStore.Name },
             { promodiscover, GooglePlay.Name },
         });
        builder.AddProduct(threeMonthSubscription1free, ProductType.Subscription, new IDs
         {
             { threeMonthSubscription1free, AppleAppStore.Name },
             { threeMonthSubscription1free, GooglePlay.Name },
         });
        // Initialization is asynchronous: the result arrives later in OnInitialized or
        // OnInitializeFailed, so a purchase attempted before then fails in BuyProductID.
        UnityPurchasing.Initialize(this, builder);
    }


    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    /// <summary>
    /// Maps a UI index to a product: 0 oneMonthSubscription, 1 threeMonthSubscription, 2
    /// oneYearSubscription, 3 promo1monthSubscription, 4 promodiscover, 5
    /// threeMonthSubscription1free. Any other value starts no purchase, and no index selects
    /// promo12monthSubscriptiontrial.
    /// </summary>
    public void BuySubscription(int type)
    {
        switch (type)
        {
            case 0:
                BuyProductID(oneMonthSubscription);
              break;
            case 1:
                BuyProductID(threeMonthSubscription);
              break;
            case 2:
                BuyProductID(oneYearSubscription);
                break;
            case 3:
                BuyProductID(promo1monthSubscription);
                break;
            case 4:
              BuyProductID(promodiscover);
              break;
            case 5:
              BuyProductID(threeMonthSubscription1free);
              break;
        }
    }
    void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));

                // This only starts the store flow; the outcome comes back later through
                // ProcessPurchase or OnPurchaseFailed.
                m_StoreController.InitiatePurchase(product);

            }
            else
            {
                showdebug("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            showdebug("BuyProductID FAIL. Not initialized.");
            if (objwait!=null)
            {
                objwait.SetActive(false);
            }
        }
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            showdebug("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Restore runs only through the Apple extension on iOS and macOS players; every other
        // platform just reports that it is unsupported.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            showdebug("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            // The callback receives only a success flag. Unity IAP delivers restored transactions
            // through ProcessPurchase, so a true result followed by no further purchases means
            // nothing was restored.
            apple.RestoreTransactions((result) => {

                showdebug("RestorePurchases continuing: "+result+". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            showdebug("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        showdebug("OnInitialized: PASS");

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;

        // Caches localized price strings under PlayerPrefs keys for other screens to read.
        // promodiscover and threeMonthSubscription1free get no cached price.
        PlayerPrefs.SetString("101fitnesspack1price", m_StoreController.products.WithID(oneMonthSubscription).metadata.localizedPriceString);
        PlayerPrefs.SetString("101fitnesspack3price", m_StoreController.products.WithID(threeMonthSubscription).metadata.localizedPriceString);
        PlayerPrefs.SetString("101fitnesspack12price", m_StoreController.products.WithID(oneYearSubscription).metadata.localizedPriceString);
        PlayerPrefs.SetString("101fitnesspack1pricepromo", m_StoreController.products.WithID(promo1monthSubscription).metadata.localizedPriceString);
        PlayerPrefs.SetString("101fitnesspack12pricepromo", m_StoreController.products.WithID(promo12monthSubscriptiontrial).metadata.localizedPriceString);

        // This call must come after the static fields are set, because it iterates
        // m_StoreController.products.
        CheckIfSubscriptionIsActive();

    }


    /// <summary>
    /// Both static fields stay null here, so later BuyProductID and RestorePurchases calls report
    /// that the store is not initialized.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        showdebug("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// CrossPlatformValidator throws IAPSecurityException for a receipt that fails its checks. For
    /// each receipt entry, a Google receipt sets the bonus value and order info directly. An Apple
    /// receipt goes through comparedate, which checks its expiry against listexo.datenow. If
    /// validation did not throw, 101profitness is set to 1 and main is loaded.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        var validPurchaseProduct = true;

        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
        try
        {
            var result = validator.Validate(args.purchasedProduct.receipt);

            Debug.Log("Receipt is valid. Contents:");
            foreach (IPurchaseReceipt productReceipt in result)
            {
                showdebug("Receive production : " + productReceipt.productID);
                showdebug("Purchase Date : " + productReceipt.purchaseDate);

                GooglePlayReceipt google = productReceipt as GooglePlayReceipt;
                if (null != google)
                {
                    showdebug("Purchase state : " + google.purchaseState);
                    showdebug("Purchase token : " + google.purchaseToken);

                      // The chain uses separate ifs, but the IDs are distinct, so at most one
                      // branch matches; for example a productID equal to threeMonthSubscription
                      // stores 3. With several receipt entries, the last one processed decides the
                      // stored value.
                      if (productReceipt.productID.ToString()== oneMonthSubscription)
                      {
                          PlayerPrefs.SetInt("101fitness_bonus_to_apply", 1);
                      }
                      if (productReceipt.productID.ToString() == threeMonthSubscription)
                      {
                          PlayerPrefs.SetInt("101fitness_bonus_to_apply", 3);
                      }
                      if (productReceipt.productID.ToString() == oneYearSubscription)
                      {
                          PlayerPrefs.SetInt("101fitness_bonus_to_apply", 12);
                      }
                      if (productReceipt.productID.ToString() == promo1monthSubscription)
                      {
                          PlayerPrefs.SetInt("101fitness_bonus_to_apply", 0);
                      }
                      if (productReceipt.productID.ToString() == promo12monthSubscriptiontrial)
                      {
                          PlayerPrefs.SetInt("101fitness_bonus_to_apply", 2);
                      }
                      if (productReceipt.productID.ToString() == promodiscover)
                      {
                          PlayerPrefs.SetInt("101fitness_bonus_to_apply", 9);
                      }
                      if (productReceipt.productID.ToString() == threeMonthSubscription1free)
                      {
                          PlayerPrefs.SetInt("101fitness_bonus_to_apply", 5);
                      }

                    // Order info is stored as the transaction ID and the purchase date joined by a
                    // slash.
                    PlayerPrefs.SetString("101fitness_order_info", google.transactionID.ToString()+"/"+google.purchaseDate.ToString());
                }


                AppleInAppPurchaseReceipt apple = productReceipt as AppleInAppPurchaseReceipt;
                if (null != apple)
                {
                    showdebug("Transaction identifier : " + apple.originalTransactionIdentifier);
                    showdebug("Subscription expire : " + apple.subscriptionExpirationDate);

                    // An Apple receipt takes effect only if its expiry is after listexo.datenow,
                    // and comparedate may itself request the main scene.
                    comparedate(apple.subscriptionExpirationDate.ToString(), productReceipt.productID.ToString());
                }

            }
        }
        catch (IAPSecurityException)
        {
            showdebug("Invalid receipt, not unlocking content");
            validPurchaseProduct = false;
        }

        if (!validPurchaseProduct)
        {
            showdebug("Fraudulent purchases");
        }else
        {
            PlayerPrefs.SetInt("101profitness",1);
            Application.LoadLevel("main");
        }
        if (objwait != null)
        {
            objwait.SetActive(false);
        }
        // Complete is returned for valid and invalid receipts alike, so Unity IAP treats the
        // transaction as finished and does not deliver it again.
        return PurchaseProcessingResult.Complete;
    }


    /// <summary>
    /// Hides the wait indicator and reports the store-specific ID and the failure reason; no
    /// PlayerPrefs key changes.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        if (objwait != null)
        {
            objwait.SetActive(false);
        }
        showdebug(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",product.definition.storeSpecificId, failureReason));
    }
    /// <summary>
    /// Reads the receipt of every product as GooglePurchaseData JSON. stepvalidate starts true and
    /// becomes false once any product has a receipt. In that case, if 101profitness has never been
    /// stored, the flag is set and main is loaded. This means the scene reload happens only the
    /// first time, not on every initialization.
    /// </summary>
    public void CheckIfSubscriptionIsActive()
    {
        bool stepvalidate = true;
        foreach (Product product in m_StoreController.products.all)
        {
            GooglePurchaseData pur = new GooglePurchaseData(product.receipt);
            
            if (product.hasReceipt)
            {
                showdebug(pur.json.autoRenewing);
                showdebug(pur.json.orderId);
                showdebug(pur.json.packageName);
                showdebug(pur.json.productId);
                showdebug(pur.json.purchaseTime);
                showdebug(pur.json.purchaseState);
                showdebug(pur.json.purchaseToken);

                // Uses the same ID-to-bonus mapping as ProcessPurchase. When several products have
                // receipts, the last one in products.all order decides the stored value.
                if (pur.json.productId.ToString() == oneMonthSubscription)
                {
                    PlayerPrefs.SetInt("101fitness_bonus_to_apply", 1);
                }
                if (pur.json.productId.ToString() == threeMonthSubscription)
                {
                    PlayerPrefs.SetInt("101fitness_bonus_to_apply", 3);
                }
                if (pur.json.productId.ToString() == oneYearSubscription)
                {
                    PlayerPrefs.SetInt("101fitness_bonus_to_apply", 12);
                }
                if (pur.json.productId.ToString() == promo1monthSubscription)
                {
                    PlayerPrefs.SetInt("101fitness_bonus_to_apply", 0);
                }
                if (pur.json.productId.ToString() == promo12monthSubscriptiontrial)
                {
                    PlayerPrefs.SetInt("101fitness_bonus_to_apply", 2);
                }
                if (pur.json.productId.ToString() == promodiscover)
                {
                    PlayerPrefs.SetInt("101fitness_bonus_to_apply", 9);
                }
                if (pur.json.productId.ToString() == threeMonthSubscription1free)
                {
                    PlayerPrefs.SetInt("101fitness_bonus_to_apply", 5);
                }
                // Here order info is the order ID, the auto-renew flag and the purchase time
                // joined by slashes, a different layout from the one ProcessPurchase writes.
                PlayerPrefs.SetString("101fitness_order_info", pur.json.orderId.ToString() + "/" + pur.json.autoRenewing.ToString() + "/" + pur.json.purchaseTime.ToString());
                stepvalidate = false;
            }
        }
        if (!stepvalidate)
        {
            if (!PlayerPrefs.HasKey("101profitness"))
            {
                PlayerPrefs.SetInt("101profitness", 1);
                Application.LoadLevel("main");
            }
        }

    }

    /// <summary>
    /// Parses the Apple expiry text with the fixed pattern MM/dd/yyyy HH:mm:ss in the invariant
    /// culture; text in any other layout makes ParseExact throw FormatException.
    /// </summary>
    void comparedate(string timeexpire,string productid)
    {

        showdebug("Compare date expire " + timeexpire);
        // Requires a scene object named listsport that carries a listexo component; its datenow,
        // not a clock read here, is the reference time.
        DateTime olddate = GameObject.Find("listsport").GetComponent<listexo>().datenow;
        showdebug("Compare date now " + olddate.ToString());
        var dt = DateTime.ParseExact(timeexpire, "MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);

        showdebug("ExpD : " + dt.Day + " -> ExpM : "+dt.Month + " -> ExY : "+dt.Year);

        // The comparison is strict, so a reference time equal to the expiry counts as expired.
        // While still valid, the flag and the product's bonus are stored with the same mapping as
        // elsewhere and main is loaded. Otherwise no PlayerPrefs key changes.
        if (olddate < dt)
        {
            PlayerPrefs.SetInt("101profitness", 1);

            if (productid== oneMonthSubscription)
            {
                PlayerPrefs.SetInt("101fitness_bonus_to_apply", 1);
            }
            if (productid == promo1monthSubscription)
            {
                PlayerPrefs.SetInt("101fitness_bonus_to_apply", 0);
            }
            if (productid == threeMonthSubscription)
            {
                PlayerPrefs.SetInt("101fitness_bonus_to_apply", 3);
            }
            if (productid == oneYearSubscription)
            {
                PlayerPrefs.SetInt("101fitness_bonus_to_apply", 12);
            }
            if (productid == promo12monthSubscriptiontrial)
            {
                PlayerPrefs.SetInt("101fitness_bonus_to_apply", 2);
            }
            if (productid == promodiscover)
            {
                PlayerPrefs.SetInt("101fitness_bonus_to_apply", 9);
            }
            if (productid == threeMonthSubscription1free)
            {
                PlayerPrefs.SetInt("101fitness_bonus_to_apply", 5);
            }
            showdebug("Is pro validated : "+productid);
            Application.LoadLevel("main");
        }
        else
        {
            showdebug("Is not pro");
        }

    }

    void showdebug(string str)
    {
    }
}
