/*
 * Builds a list of 30 nutrition days at start and opens a day screen that shows four recipes for
 * the chosen day. Day n uses recipes n*4 to n*4+3 from listexo's listrecipes. A toggle records the
 * day as done by setting or deleting a PlayerPrefs key. clickonday must run before clicktog or
 * clickopenrecipe, because both read the day index it stores.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;
using I2.Loc;

public class managenutriprogram : MonoBehaviour {

    public GameObject objmanager;

    public GameObject objprefab;
    public GameObject objparent;
    public GameObject objscreenday;

    public TextMeshProUGUI tmpdaynbr;

    public Image[] imgsrecipe;
    public TextMeshProUGUI[] tmptitlerecipe;
    
    private int i;
    private int iday;

    public Toggle tog;
    private bool istogactive;

    // Use this for initialization
    void Start () {
        // Thirty entries are created, and each is given its day index from 0 to 29.
        for (i = 0; i < 30; i++)
        {
            GameObject objentry = Instantiate(objprefab);
            objentry.transform.SetParent(objparent.transform);
            objentry.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
            objentry.GetComponent<nutritionentryday>().setupentry(i);
        }
    }

    public void clickonday (int val) {
        iday = val;
        objscreenday.SetActive(true);
        LocalizedString strday = "short/day";
        // The day index is 0-based but is shown 1-based, so val 0 is shown as the translated "day"
        // term followed by 1.
        string strdaynbr = (string)strday + " " + (val + 1);
        tmpdaynbr.text = strdaynbr;
        // Day val starts at recipe val × 4, so val 2 shows recipes 8, 9, 10 and 11.
        int nbr = val * 4;
        //toggle if save
        istogactive = false;        //to not throw a call back with the istogactive
        // istogactive stays false while isOn is set from the saved key, so if the toggle's change
        // event reaches clicktog, it returns early and leaves the key as it is.
        if (PlayerPrefs.HasKey("101fitness_nutrition_day_" + val)) {
            tog.isOn = true;
        }
        else {
            tog.isOn = false;
        }
        istogactive = true;

        //order the four
        //one
        listexo.recipe rec = GameObject.Find("listsport").GetComponent<listexo>().listrecipes[nbr];
        tmptitlerecipe[0].text = rec.title;
        imgsrecipe[0].sprite = Resources.Load<Sprite>("listrecipes/" + rec.image);

        //two
        nbr = nbr + 1;
        rec = GameObject.Find("listsport").GetComponent<listexo>().listrecipes[nbr];
        tmptitlerecipe[1].text = rec.title;
        imgsrecipe[1].sprite = Resources.Load<Sprite>("listrecipes/" + rec.image);

        //three
        nbr = nbr + 1;
        rec = GameObject.Find("listsport").GetComponent<listexo>().listrecipes[nbr];
        tmptitlerecipe[2].text = rec.title;
        imgsrecipe[2].sprite = Resources.Load<Sprite>("listrecipes/" + rec.image);

        //four
        nbr = nbr + 1;
        rec = GameObject.Find("listsport").GetComponent<listexo>().listrecipes[nbr];
        tmptitlerecipe[3].text = rec.title;
        imgsrecipe[3].sprite = Resources.Load<Sprite>("listrecipes/" + rec.image);
    }

    public void clicktog (bool ison) {
        if (!istogactive) {
            return;
        }
        if (ison)
        {
            // Only the key's presence counts, since clickonday tests it with HasKey.
            PlayerPrefs.SetInt("101fitness_nutrition_day_" + iday, 1);
        }
        else {
            PlayerPrefs.DeleteKey("101fitness_nutrition_day_" + iday);
        }
    }

    public void clickopenrecipe (int val) {
        //calculate good one based on the first and the press
        int idrecipe = (iday * 4) + val;
        // With iday 2 and val 3 the recipe id is 11, the fourth recipe shown for that day.
        objmanager.GetComponent<managenutri>().clickshowreset(idrecipe);
    }
	

}
