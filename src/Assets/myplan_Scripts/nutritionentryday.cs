using UnityEngine;
using TMPro;
using UnityEngine.UI;
using I2.Loc;

public class nutritionentryday : MonoBehaviour
{

    public Sprite[] sprbanner;
    public TextMeshProUGUI tmpday;
    public GameObject objblur;
    public Image imgbanner;
    public Image imgday;
    public Color colgreen;
    private int iday;

    // Use this for initialization
    public void setupentry(int val)
    {
        iday = val;
        // Banners repeat every 4 days, and the label shows day val + 1.
        imgbanner.sprite = sprbanner[val % 4];

        LocalizedString _MyLocalizedString = "short/day";
        string strtemp = _MyLocalizedString;
        strtemp = strtemp + "\n" + (val + 1).ToString();
        tmpday.text = strtemp;

        // va checker quel est le premier jour ou il n'y a pas de save // si le premier jour possible est celui avant alors on met le label en noir ////
        // on recupere le jour avant, si le jour avant est fait alors on met en noir ///

        if (PlayerPrefs.HasKey("101fitness_nutrition_day_" + val.ToString()))
        {
            // A saved day gets white text on green, with the blur hidden.
            tmpday.color = Color.white;
            imgday.color = colgreen;
            objblur.SetActive(false);
        }
        else if (PlayerPrefs.HasKey("101fitness_nutrition_day_" + (val - 1).ToString()) == true || val == 0)
        {
            // Day 0, or the day right after a saved one, gets black text. Other unsaved days keep
            // the prefab's look.
            tmpday.color = Color.black;
        }
    }

    public void clickday()
    {
        GameObject.Find("screen30days").GetComponent<managenutriprogram>().clickonday(iday);
    }
}
