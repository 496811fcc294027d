/*
 * Lists the user's saved custom workouts and runs the editor that creates or changes one. Start
 * builds a row for each stored workout slot that is not flagged as deleted. gocreate and editlist
 * switch to the exercise picker and fill four category lists from fixed id arrays, then a delayed
 * coroutine sizes the four scroll views and selects the first tab. gocreate2 saves the name and
 * the ticked exercise ids under iid in PlayerPrefs and opens the session, while clickdelete only
 * sets a delete flag for iid. The loop counters i and j are shared fields, so none of these
 * methods may be called from inside another's loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
#pragma warning disable 0219
#pragma warning disable 0168

public class manaemyprogram : MonoBehaviour
{
    public GameObject objme;
    public GameObject objparent;
    public GameObject objprefab;
    public GameObject objscrolsessions;
    public GameObject objscrollexos;
    public GameObject objprefabexo;
    public GameObject objparentexo;
    public GameObject objempty;
    int i;
    int j;
    public int iid;
    public InputField inputnamemyworkout;
    public Color colgrey;
    public Color colwhite;

    bool modif;
    /// <summary>
    /// Exercise ids for category tab 0. ilistid1 to ilistid3 feed tabs 1 to 3, and each array's
    /// entries go under the objparentslist element at the same index.
    /// </summary>
    int[] ilistid0 = new int[17] { 24, 25, 26, 27, 28, 29, 30, 31, 32, 33, 34, 35, 36, 37, 38, 39, 40 };
    int[] ilistid1 = new int[16] { 41, 42, 44, 45, 46, 47, 48, 49, 50, 78, 79, 80, 81, 82, 83, 104 };
    int[] ilistid2 = new int[20] { 51, 52, 53, 54, 55, 58, 61, 65, 66, 67, 68, 69, 70, 71, 72, 73, 74, 75, 76, 77 };
    int[] ilistid3 = new int[13] { 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 102, 103 };

    bool editing;

    public GameObject[] objparentslist;
    public Image[] imgbtn;
    public Sprite sproff;
    public Sprite spron;
    // Start is called before the first frame update
    void Start()
    {
        objscrolsessions.SetActive(true);        
        objscrollexos.SetActive(false);

        bool bAlertempty = true;
        // The count of workout slots includes deleted ones, so index i is the workout id used in
        // the PlayerPrefs keys, not a row position.
        int l = GameObject.Find("listsport").GetComponent<listexo>().listsessionmyworkout.Length;
        bool bcoulor = true;
        for (i = 0; i < l; i++)
        {            
            // Deleted workouts keep their slot and are only skipped here, so the ids of later
            // workouts do not shift.
            if (!PlayerPrefs.HasKey("101fitnesscreatemyworkoutdelete" + i.ToString()))
            {
                GameObject objlastentry = Instantiate(objprefab);
                objlastentry.transform.SetParent(objparent.transform);
                // Reparenting can leave the row scaled by its new parent, so the scale is reset to
                // 1.
                objlastentry.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
                objlastentry.GetComponent<manageentrymyprogram>().instanit(i, modif);

                // The colour alternates only across rows actually shown, so the stripes stay
                // regular around deleted slots.
                if (bcoulor)
                {
                    objlastentry.GetComponent<Image>().color = colwhite;
                }
                else
                {
                    objlastentry.GetComponent<Image>().color = colgrey;
                }
                bAlertempty = false;
                bcoulor = !bcoulor;
            }

        }
        objempty.SetActive(bAlertempty);  
    }
    public void editlist(int val)
    {
        // Removes every other object tagged as a workout panel, keeping only this one.
        GameObject[] objs = GameObject.FindGameObjectsWithTag("myworkoutpanel");
        foreach (GameObject obj in objs)
        {
            if (obj != objme)
            {
                Destroy(obj);
            }
        }
        editing = true;

        iid = val;
        objscrolsessions.SetActive(false);
        objscrollexos.SetActive(true);

        inputnamemyworkout.text = PlayerPrefs.GetString("101fitnesscreatemyworkout" + val.ToString());
        // The saved exercise ids are one comma-separated string, e.g. "24,41,13".
        string[] strs = PlayerPrefs.GetString("101fitnesscreatemyworkoutexo" + val.ToString()).Split(',');


        for (j = 0; j < 4; j++)
        {
            int[] ilistid = new int[0];
            if (j == 0) { ilistid = ilistid0; }
            if (j == 1) { ilistid = ilistid1; }
            if (j == 2) { ilistid = ilistid2; }
            if (j == 3) { ilistid = ilistid3; }

            for (i = 0; i < ilistid.Length; i++)
            {

                GameObject objlastentry = Instantiate(objprefabexo);
                objlastentry.transform.SetParent(objparentslist[j].transform);
                objlastentry.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
                objlastentry.GetComponent<managecreateentryexo>().setupentry(ilistid[i]);
                bool bistogon = false;
                for (int kk = 0; kk < strs.Length; kk++)
                {
                    // An entry is ticked when its id appears anywhere in the saved list. With
                    // "24,41,13", entries 24, 41 and 13 start on, in tabs 0, 1 and 3.
                    if (int.Parse(strs[kk]) == ilistid[i]) { bistogon = true; }
                }
                objlastentry.GetComponent<managecreateentryexo>().tog.isOn = bistogon;
            }
        }
        // This runs before the coroutine has set fycenter, so the tab uses the previous vertical
        // position until the coroutine calls clicktab again.
        clicktab(0);      
        StartCoroutine(waitanddecalscollview());
    }

    public void gocreate()
    {
        objscrolsessions.SetActive(false);

        objscrollexos.SetActive(true);
        GameObject.Find("btndelete").GetComponent<Button>().interactable = false;
        // The new id is the current slot count, so the workout goes into the next slot after all
        // existing ones, deleted slots included.
        iid = getnextid();
        inputnamemyworkout.text = "My workout";

        for (j = 0; j < 4; j++)
        {
            int[] ilistid = new int[0];
            if (j == 0) { ilistid = ilistid0; }
            if (j == 1) { ilistid = ilistid1; }
            if (j == 2) { ilistid = ilistid2; }
            if (j == 3) { ilistid = ilistid3; }

            for (i = 0; i < ilistid.Length; i++)
            {

                GameObject objlastentry = Instantiate(objprefabexo);
                objlastentry.transform.SetParent(objparentslist[j].transform);
                objlastentry.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
                objlastentry.GetComponent<managecreateentryexo>().setupentry(ilistid[i]);
            }
        }
        StartCoroutine(waitanddecalscollview());
    }

    IEnumerator waitanddecalscollview()
    {
        // Waits so the banner has its final layout height before it is measured.
        yield return new WaitForSeconds(0.1f);
        float fheightbanner = GameObject.Find("bannermyworkout").GetComponent<RectTransform>().rect.height;
        Vector2 v2ban = GameObject.Find("bannermyworkout").GetComponent<RectTransform>().anchoredPosition;
        // Moves the banner down by half its own height.
        v2ban.y -= fheightbanner / 2f;
        GameObject.Find("bannermyworkout").GetComponent<RectTransform>().anchoredPosition = v2ban;

        // Heights are computed against a fixed reference height of 2436 rather than the real
        // screen. With a banner 100 high, fscrollh = 2436 - 470 = 1966 and fycenter = 1218 - 983 -
        // 300 = -65.
        float fscreenh = 2436f;
        float fscrollh = fscreenh - (370f + fheightbanner);
        fycenter = fscreenh / 2f - fscrollh / 2f - (200f + fheightbanner);

        Debug.Log("Resize : " + fscreenh + " - " + fheightbanner + " - " + fscrollh + " - " + fycenter);

        for (i = 0; i < 4; i++)
        {
            Vector3 vscroll = GameObject.Find("ScrollViewlist" + i.ToString()).GetComponent<RectTransform>().sizeDelta;
            vscroll.y = fscrollh;
            GameObject.Find("ScrollViewlist" + i.ToString()).GetComponent<RectTransform>().sizeDelta = vscroll;
            GameObject.Find("ScrollViewlist" + i.ToString()).GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, fycenter);
        }
        clicktab(0);
    }

    void razscrollviewpos()
    {
        for (i = 0; i < 4; i++)
        {
            objparentslist[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
        }
    }
    float fycenter;
    public void clicktab(int val)
    {
        for (i = 0; i < 4; i++)
        {
            // Unselected lists are pushed far off to the side instead of being deactivated, so
            // their content stays alive.
            GameObject.Find("ScrollViewlist" + i.ToString()).GetComponent<RectTransform>().anchoredPosition = new Vector2(30000, fycenter);
            imgbtn[i].sprite = sproff;
        }
        GameObject.Find("ScrollViewlist" + val.ToString()).GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, fycenter);
        imgbtn[val].sprite = spron;
        // Also scrolls every list back to its start, since each content object is reset to
        // anchored position zero.
        razscrollviewpos();
    }

    public void gocreate2()
    {
        //ici on memorise l'exo selectionné puis on montre la session
        string strseries = string.Empty;
        int iadded = 0;
        GameObject[] objs = GameObject.FindGameObjectsWithTag("listcreateexo");
        // Ids are joined in the order FindGameObjectsWithTag returns them, which may differ from
        // the on-screen order.
        foreach (GameObject obj in objs)
        {
            if (obj.GetComponent<managecreateentryexo>().tog.isOn)
            {
                if (iadded == 0)
                {
                    strseries = obj.GetComponent<managecreateentryexo>().id.ToString();
                }
                else
                {
                    strseries = strseries + "," + obj.GetComponent<managecreateentryexo>().id.ToString();
                }
                iadded++;
            }
        }

        // At least three exercises must be ticked. With fewer, nothing is saved and the picker
        // stays open.
        if (iadded < 3) { return;  }

        objscrolsessions.SetActive(true);
        objscrollexos.SetActive(false);

        PlayerPrefs.SetString("101fitnesscreatemyworkout" + iid.ToString(), inputnamemyworkout.text);
        PlayerPrefs.SetString("101fitnesscreatemyworkoutexo" + iid.ToString(), strseries);

        GameObject.Find("listsport").GetComponent<listexo>().refreshmyworkout();

        GameObject objlastentry = Instantiate(objprefab);
        objlastentry.transform.SetParent(objparent.transform);
        objlastentry.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
        // The new row is appended without rebuilding the list, and no stripe colour is applied to
        // it here.
        objlastentry.GetComponent<manageentrymyprogram>().instanit(iid, modif);

        // Opens the saved workout as a session, passing iid offset by 1000.
        GameObject.Find("menumanager").GetComponent<menumanager>().gosession(iid + 1000);
    }

    public void clickdelete()
    {
        // Deletion only sets a flag, so the name and exercise list stay stored under iid.
        PlayerPrefs.SetInt("101fitnesscreatemyworkoutdelete" + iid.ToString(), 1);

        GameObject.Find("listsport").GetComponent<listexo>().refreshmyworkout();
        GameObject.Find("menumanager").GetComponent<menumanager>().gocreate();
    }

    int getnextid()
    {
        return GameObject.Find("listsport").GetComponent<listexo>().listsessionmyworkout.Length;

    }
    public void clickclose()
    {
        // Destroys objme, the panel object that editlist spares when it clears tagged panels.
        Destroy(objme);
    }

    public void clickback()
    {
        // Switches the menu to tab 0 before this panel is destroyed.
        GameObject.Find("menumanager").GetComponent<menumanager>().changetab(0);
        this.clickclose();
    }
}
