/*
 * Builds a subscription price screen. Start schedules waitandshowprice after 0.05 s. That
 * coroutine reads three stored price strings, falling back to fixed defaults, and normalises their
 * separators. It then writes them under localized period labels, derives a scaled figure and a
 * discount for each plan, and recentres the carousel. Update asks the Purchaser to check the
 * subscription every five seconds and, on every frame once a PlayerPrefs key exists, asks
 * menumanager to switch to tab 1.
 */
using UnityEngine;
using System.Collections;
using I2.Loc;
using TMPro;
using System.Globalization;

public class managegopro : MonoBehaviour {

    private int i;

    public TextMeshProUGUI tmpprice1month;
    public TextMeshProUGUI tmpprice3month;
    public TextMeshProUGUI tmpprice12month;

    public TextMeshProUGUI tmpcharge1month;
    public TextMeshProUGUI tmpcharge3month;
    public TextMeshProUGUI tmpcharge12month;

    public UnityEngine.UI.Toggle[] objpaenls;

    public GameObject objme;

    public GameObject objcarousel;

    /// <summary>
    /// Time.time at which Update next calls nextrefresh; each call pushes it five seconds further.
    /// </summary>
    private float fnextrefresh;

	// Use this for initialization
	void Start () {

        fnextrefresh = Time.time + 5f;

        StartCoroutine(waitandshowprice());
    }

    IEnumerator waitandshowprice()
    {
        yield return new WaitForSeconds(0.05f);

        string price1months = "$9.99";

        if (PlayerPrefs.HasKey("101fitnesspack1price"))
        {
            price1months = PlayerPrefs.GetString("101fitnesspack1price");
        }

        string price3months = "$19.99";

        if (PlayerPrefs.HasKey("101fitnesspack3price"))
        {
            price3months = PlayerPrefs.GetString("101fitnesspack3price");
        }

        string price12months = "$49.99";

        if (PlayerPrefs.HasKey("101fitnesspack12price"))
        {
            price12months = PlayerPrefs.GetString("101fitnesspack12price");
        }

        // Commas become dots so parsing below can use the invariant culture, and the loops that
        // follow strip every dot but the last: "1,234.56" becomes "1.234.56", then ReplaceFirst
        // removes the first dot, giving "1234.56".
        price1months = price1months.Replace(",", ".");
        price3months = price3months.Replace(",", ".");
        price12months = price12months.Replace(",", ".");

        int nbr = 0;

        for (i = 0; i < price1months.Length; i++)
        {
            if (price1months[i] == '.')
            {
                nbr++;
            }
        }

        for (i = 0; i < nbr - 1; i++)
        {
            price1months = ReplaceFirst(price1months, ".", string.Empty);
        }

        nbr = 0;

        for (i = 0; i < price3months.Length; i++)
        {
            if (price3months[i] == '.')
            {
                nbr++;
            }
        }

        for (i = 0; i < nbr - 1; i++)
        {
            price3months = ReplaceFirst(price3months, ".", string.Empty);
        }

        nbr = 0;

        for (i = 0; i < price12months.Length; i++)
        {
            if (price12months[i] == '.')
            {
                nbr++;
            }
        }

        for (i = 0; i < nbr - 1; i++)
        {
            price12months = ReplaceFirst(price12months, ".", string.Empty);
        }

        LocalizedString _MyLocalizedString1month = "paiement/1 month";
        LocalizedString _MyLocalizedString3month = "paiement/3 months";
        LocalizedString _MyLocalizedString12month = "paiement/12 months";

        string tempcharge1month = _MyLocalizedString1month + "\n<b>" + price1months + "</b>";
        string tempcharge3month = _MyLocalizedString3month + "\n<b>" + price3months + "</b>";
        string tempcharge12month = _MyLocalizedString12month + "\n<b>" + price12months + "</b>";

        tmpcharge1month.text = tempcharge1month;
        tmpcharge3month.text = tempcharge3month;
        tmpcharge12month.text = tempcharge12month;

        // The number is the price with everything but digits, dots and commas removed, and the
        // symbol is what remains once that number is cut out; "9.99 €" gives "9.99" and " €", and
        // the symbol is then placed before the derived amount.
        string strnumber1month = System.Text.RegularExpressions.Regex.Replace(price1months, "[^0-9.,]", string.Empty);
        string symbol1month = price1months.Replace(strnumber1month, string.Empty);

        string strnumber3months = System.Text.RegularExpressions.Regex.Replace(price3months, "[^0-9.,]", string.Empty);
        string symbol3months = price3months.Replace(strnumber3months, string.Empty);

        string strnumber12months = System.Text.RegularExpressions.Regex.Replace(price12months, "[^0-9.,]", string.Empty);
        string symbol12months = price12months.Replace(strnumber12months, string.Empty);

        // Each plan's total is scaled by its own fixed factor: the default $9.99 becomes 2.2977,
        // shown as "$2.30"; $19.99 becomes about 1.53 and $49.99 about 0.96.
        float f1month = float.Parse(strnumber1month, CultureInfo.InvariantCulture);
        f1month *= 0.23f;

        float f3months = float.Parse(strnumber3months, CultureInfo.InvariantCulture);
        f3months /= 13.043478f;

        float f12months = float.Parse(strnumber12months, CultureInfo.InvariantCulture);
        f12months /= 52.173912f;

        string strpricepermonth1 = symbol1month + f1month.ToString("F2");
        string strpricepermonth3 = symbol3months + f3months.ToString("F2");
        string strpricepermonth12 = symbol12months + f12months.ToString("F2");
        tmpprice1month.text = strpricepermonth1;
        tmpprice3month.text = strpricepermonth3;
        tmpprice12month.text = strpricepermonth12;

        // Discounts compare each scaled figure with the one-month one and are truncated toward
        // zero: with the defaults, 1.5326 / 2.2977 × 100 ≈ 66.7 gives 33%, and 0.9581 / 2.2977 ×
        // 100 ≈ 41.7 gives 58%.
        float discount3months = f3months / f1month * 100f;
        discount3months = 100f - discount3months;
        int discount3month = (int)discount3months;

        float discount12months = f12months / f1month * 100f;
        discount12months = 100f - discount12months;
        int discount12month = (int)discount12months;

        // These labels are looked up by object name, so active objects with exactly these names
        // must exist in the scene.
        GameObject.Find("objdiscount3month").GetComponent<TextMeshProUGUI>().text = discount3month.ToString() + "%";
        GameObject.Find("objdiscount12month").GetComponent<TextMeshProUGUI>().text = discount12month.ToString() + "%";

        objcarousel.GetComponent<AsPerSpec.CarouselToggler>().CenterOnToggled();
    }

    IEnumerator waitandsnap()
    {
        yield return new WaitForSeconds(0.05f);
 
        objcarousel.GetComponent<AsPerSpec.CarouselToggler>().CenterOnToggled();
    }

    void Update()
    {
        // The Purchaser is polled at most once per five seconds, while the PlayerPrefs check below
        // runs every frame and keeps calling changetab while the key exists.
        if (Time.time > fnextrefresh)
        {
            nextrefresh();
        }

        if (PlayerPrefs.HasKey("101profitness"))
        {
            GameObject.Find("menumanager").GetComponent<menumanager>().changetab(1);
        }
    }

    void nextrefresh()
    {
        fnextrefresh = Time.time + 5f;

        GameObject.Find("Purchaser").GetComponent<Purchaser>().CheckIfSubscriptionIsActive();
    }

    public void clickcheckprice()
    {
        // All toggles but the last are switched off; the loop leaves i at Length - 1, so the next
        // line turns the last toggle on before the carousel recentres.
        for (i = 0; i < objpaenls.Length - 1; i++)
        {
            objpaenls[i].isOn = false;
        }
        objpaenls[i].isOn = true;

        objcarousel.GetComponent<AsPerSpec.CarouselToggler>().CenterOnToggled();
    }

    public void clickclose()
    {
        GameObject.Find("menumanager").GetComponent<menumanager>().closepaiement();

        Destroy(objme);
    }

    public void clickbuy(int val)
    {
        GameObject.Find("Purchaser").GetComponent<Purchaser>().BuySubscription(val);

        // /// LANCER PAIEMENT  
    }

    public void clickterms()
    {
        GameObject.Find("menumanager").GetComponent<menumanager>().showterms();
    }

    /// <summary>
    /// Removes only the first occurrence, e.g. ReplaceFirst("1.234.56", ".", "") gives "1234.56";
    /// text without the search string comes back unchanged.
    /// </summary>
    public string ReplaceFirst(string text, string search, string replace)
    {
        int pos = text.IndexOf(search);
        if (pos < 0)
        {
            return text;
        }
        return text.Substring(0, pos) + replace + text.Substring(pos + search.Length);
    }

    public void visitpolicy()
    {
        Application.OpenURL("http://www.website.example/terms");
    }
}
