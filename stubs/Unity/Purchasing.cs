// Stand-in for Unity IAP (UnityEngine.Purchasing, its Security types and the generated tangles): a
// billing service that answers unpaid. Initialize answers with the products built, priced from
// UnityPurchasing.prices; a purchase fails unless a test's own call to UnityPurchasing.markpaid has
// marked that product paid, which then gives ProcessPurchase a Google Play receipt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, PaymentDeclined, UserCancelled, Unknown }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
    public interface IStoreConfiguration { }
    public interface IGooglePlayConfiguration : IStoreConfiguration { void SetPublicKey(string key); }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class GooglePlay { public const string Name = "GooglePlay"; }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly List<KeyValuePair<string, string>> ids = new List<KeyValuePair<string, string>>();
        public void Add(string id, string store) { ids.Add(new KeyValuePair<string, string>(store, id)); }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return ids.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return ids.GetEnumerator(); }
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder : IGooglePlayConfiguration
    {
        internal readonly List<Product> products = new List<Product>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
        public T Configure<T>() where T : IStoreConfiguration { return (T)(object)this; }
        public void SetPublicKey(string key) { }
        /// <summary>
        /// storeIDs is ignored, so the store-specific id always equals id, and a product missing
        /// from prices gets a null price string.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string price;
            UnityPurchasing.prices.TryGetValue(id, out price);
            products.Add(new Product(new ProductDefinition(id, type), new ProductMetadata(price)));
            return this;
        }
    }

    public class ProductDefinition
    {
        public readonly string id, storeSpecificId;
        public readonly ProductType type;
        public ProductDefinition(string id, ProductType type) { this.id = storeSpecificId = id; this.type = type; }
    }

    public class ProductMetadata
    {
        public readonly string localizedPriceString;
        public ProductMetadata(string price) { localizedPriceString = price; }
    }

    public class Product
    {
        public readonly ProductDefinition definition;
        public readonly ProductMetadata metadata;
        public Product(ProductDefinition definition, ProductMetadata metadata) { this.definition = definition; this.metadata = metadata; }
        /// <summary>
        /// This is always true here; in Unity IAP it depends on what the store reports.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
        public string receipt { get { UnityPurchasing.receipts.TryGetValue(definition.id, out var r); return r; } }
        public bool hasReceipt { get { return receipt != null; } }
    }

    public class ProductCollection
    {
        public Product[] all { get; }
        internal ProductCollection(IEnumerable<Product> products) { all = products.ToArray(); }
        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public static class UnityPurchasing
    {
        // the store's price list (the host gives the app's); the products a test paid for; receipts of purchases made
        public static readonly Dictionary<string, string> prices = new Dictionary<string, string>();
        static readonly HashSet<string> paid = new HashSet<string>();
        internal static readonly Dictionary<string, string> receipts = new Dictionary<string, string>();
        static int orders;

        public static void markpaid(string productId) { paid.Add(productId); }
        internal static void reset() { paid.Clear(); receipts.Clear(); }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // OnInitialized is called at once, inside Initialize, whereas Unity IAP answers later,
            // after the store replies. The extension provider passed is a second store with no
            // products.
            listener.OnInitialized(new store(listener, new ProductCollection(builder.products)), new store(listener, null));
        }

        class store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;
            public ProductCollection products { get; }
            public store(IStoreListener listener, ProductCollection products) { this.listener = listener; this.products = products; }
            public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }
            /// <summary>
            /// Reports success at once and replays no purchases, unlike Unity IAP, which calls
            /// ProcessPurchase for each restored one.
            /// </summary>
            public void RestoreTransactions(Action<bool> callback) { callback(true); }

            public void InitiatePurchase(Product product)
            {
                string id = product.definition.id;
                if (!paid.Contains(id))
                {
                    Console.WriteLine("store: purchase of " + id + " not paid");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                orders++;
                string json = JsonSerializer.Serialize(new Dictionary<string, object> {
                    { "orderId", "GPA.0000-" + orders }, { "packageName", Application.identifier }, { "productId", id },
                    { "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() }, { "purchaseState", 0 },
                    { "purchaseToken", "token" + orders }, { "autoRenewing", true } });
                string payload = JsonSerializer.Serialize(new Dictionary<string, string> { { "json", json }, { "signature", "stand-in" } });
                receipts[id] = JsonSerializer.Serialize(new Dictionary<string, string> {
                    { "Store", GooglePlay.Name }, { "TransactionID", "GPA.0000-" + orders }, { "Payload", payload } });
                Console.WriteLine("store: purchase of " + id + " paid");
                // The returned result is ignored, so answering Pending changes nothing here; in
                // Unity IAP a Pending purchase stays open until it is confirmed.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }
    }

    // ---- Security
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }

    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    public enum GooglePurchaseState { Purchased, Cancelled, Refunded }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        public string productID { get; internal set; }
        public DateTime purchaseDate { get; internal set; }
        public string transactionID { get; internal set; }
        public string purchaseToken { get; internal set; }
        public GooglePurchaseState purchaseState { get; internal set; }
    }

    public class AppleInAppPurchaseReceipt : IPurchaseReceipt
    {
        public string productID { get; internal set; }
        public DateTime purchaseDate { get; internal set; }
        public string transactionID { get; internal set; }
        public string originalTransactionIdentifier { get; internal set; }
        public DateTime subscriptionExpirationDate { get; internal set; }
    }

    // reads a Google Play receipt; anything it cannot read is refused (no signature keys here)
    public class CrossPlatformValidator
    {
        /// <summary>
        /// The keys and appBundleId are unused, so a receipt naming another package still
        /// validates, whereas Unity's validator refuses it.
        /// </summary>
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            try
            {
                using (var outer = JsonDocument.Parse(unityIAPReceipt))
                using (var payload = JsonDocument.Parse(outer.RootElement.GetProperty("Payload").GetString()))
                using (var json = JsonDocument.Parse(payload.RootElement.GetProperty("json").GetString()))
                {
                    if (outer.RootElement.GetProperty("Store").GetString() != GooglePlay.Name) throw new IAPSecurityException("not a Google Play receipt");
                    var j = json.RootElement;
                    return new IPurchaseReceipt[] { new GooglePlayReceipt {
                        productID = j.GetProperty("productId").GetString(),
                        transactionID = j.GetProperty("orderId").GetString(),
                        purchaseToken = j.GetProperty("purchaseToken").GetString(),
                        purchaseState = (GooglePurchaseState)j.GetProperty("purchaseState").GetInt32(),
                        purchaseDate = DateTimeOffset.FromUnixTimeMilliseconds(j.GetProperty("purchaseTime").GetInt64()).UtcDateTime } };
                }
            }
            catch (Exception ex) when (!(ex is IAPSecurityException)) { throw new IAPSecurityException("invalid receipt: " + ex.Message); }
        }
    }

    public static class GooglePlayTangle { public static byte[] Data() { return new byte[0]; } }
    public static class AppleTangle { public static byte[] Data() { return new byte[0]; } }
}
