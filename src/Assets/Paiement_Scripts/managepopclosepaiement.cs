/*
 * Fills a localized payment popup's %val placeholder with a stored promo price. It destroys the
 * popup in any frame where the subscription key exists in PlayerPrefs. Buy and terms clicks go to
 * scene objects looked up by name at click time.
 */
using UnityEngine;
using TMPro;
using I2.Loc;

public class managepopclosepaiement : MonoBehaviour {

    public TextMeshProUGUI tmp;
    public GameObject objme;

	// Use this for initialization
	void Start () {
        LocalizedString _MyLocalizedString = "tuto/paiement/1";
        string strtemp = _MyLocalizedString;
        strtemp = strtemp.Replace("%val", PlayerPrefs.GetString("101fitnesspack1pricepromo"));
        tmp.text = strtemp;
	}
	
    void Update()
    {
        if (PlayerPrefs.HasKey("101profitness"))
        {
            nono();
        }
    }

    public void nono()
    {
        Destroy(objme);
    }

    public void gobuy()
    {
        GameObject.Find("Purchaser").GetComponent<Purchaser>().BuySubscription(3);
    }

    public void clickterms()
    {
        GameObject.Find("menumanager").GetComponent<menumanager>().showterms();
    }

}
