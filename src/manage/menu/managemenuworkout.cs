/*
 * Runs the workout menu, which has a start screen of banners, a workout screen, a program screen
 * and a session list for a chosen program or free workout. Each screen change hides and shows
 * panels, then replays a staggered appearance animation while objfreezer is shown. Choosing a
 * program fills the list with entries for a run of session ids that starts at a base number for
 * that program. Closing the list destroys those entries and returns to the screen recorded in
 * isprogram.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using I2.Loc;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.EventSystems;
using Firebase.DynamicLinks;
using Firebase.Analytics;

public class managemenuworkout : MonoBehaviour {


    public GameObject objbtnback;
    public GameObject screen0;

    public GameObject objprogram;
    public GameObject objworkout;
    public GameObject objprogramlist;
    public GameObject objprefab;
    public GameObject objparent;
    public TextMeshProUGUI tmptitle;
    public TextMeshProUGUI tmpprogramname;
    public Image imgbannerprogram;

    private int idopen;
    private int i;
    private int i2;

    /// <summary>
    /// True when the open list came from a program (cases 0 to 3) and false for a free workout (10
    /// to 13), so clickloseprogramlist knows which screen to reopen.
    /// </summary>
    private bool isprogram;

    /// <summary>
    /// Elements of each screen, revealed one at a time by animscreen in array order.
    /// </summary>
    public GameObject[] objsscreen0;
    public GameObject[] objsprogram;
    public GameObject[] objsworkout;

    /// <summary>
    /// Shown at the start of each animation or list build and hidden at its end.
    /// </summary>
    public GameObject objfreezer;


    // Use this for initialization
    void Start () {
        screen0.SetActive(true);
        objbtnback.SetActive(false);
        objworkout.SetActive(false);
        objprogram.SetActive(false);
        LocalizedString strtitle = "menu/Banner/title";
        tmptitle.text = strtitle;
        StartCoroutine(animscreen(objsscreen0));
    }

    //appear with animation
    private IEnumerator animscreen(GameObject[] objs) {
        // Every element is hidden first and then revealed 0.13 s apart; with 5 elements the last
        // appears after 0.52 s, and the freezer goes off after 5 × 0.13 + 0.3 = 0.95 s.
        objfreezer.SetActive(true);
        for (i = 0; i < objs.Length; i++)
        {
            objs[i].SetActive(false);
        }
        for (i = 0; i < objs.Length; i++)
        {
            objs[i].SetActive(true);
            yield return new WaitForSeconds(0.13f);
        }
        yield return new WaitForSeconds(0.3f);
        objfreezer.SetActive(false);
    }

    /// <summary>
    /// 0 opens the workout screen, 1 opens the program screen, and 2 calls gocreate on the
    /// menumanager object found by name; any other value does nothing.
    /// </summary>
    public void clickbanner (int val) {
        LocalizedString strtitle;
        switch (val)
        {
            case 0:
                screen0.SetActive(false);
                objbtnback.SetActive(true);
                objworkout.SetActive(true);
                StartCoroutine(animscreen(objsworkout));
                strtitle = "menu/Banner01";
                // The localized term is turned into its translated text when it is assigned to the
                // title.
                tmptitle.text = strtitle;
                break;
            case 1:
                screen0.SetActive(false);
                objbtnback.SetActive(true);
                objprogram.SetActive(true);
                StartCoroutine(animscreen(objsprogram));
                strtitle = "menu/Banner02";
                tmptitle.text = strtitle;
                break;
            case 2:
                GameObject.Find("menumanager").GetComponent<menumanager>().gocreate();
                break;
        }
        
    }

    public void clickprogram(int val)
    {
        StartCoroutine(ieclickprogram(val));
    }

    //screen with the list
    IEnumerator ieclickprogram(int val) {
        // Both the workout and program screens are hidden, so clickback does nothing while the
        // list is open.
        objfreezer.SetActive(true);
        objworkout.SetActive(false);
        objprogram.SetActive(false);
        objprogramlist.SetActive(true);
        int start = 0;
        int nbrsession = 0;
        LocalizedString strtitle = "program/" + val;
        // start is the number of entries to build and nbrsession is the first session id; an
        // unlisted val leaves start at 0, builds no entries and keeps the previous isprogram.
        switch (val)
        {
            case 0:    //loseweight
                strtitle = "program/" + val;
                imgbannerprogram.sprite = Resources.Load<Sprite>("sessionsimg/loseweight");
                start = 75;
                nbrsession = 10000;
                isprogram = true;
                break;
            case 1://body
                strtitle = "program/" + val;
                imgbannerprogram.sprite = Resources.Load<Sprite>("sessionsimg/getfit");
                start = 75;
                nbrsession = 20000;
                isprogram = true;
                break;
            case 2://muscles
                strtitle = "program/" + val;
                imgbannerprogram.sprite = Resources.Load<Sprite>("sessionsimg/gainmuscles");
                start = 75;
                nbrsession = 30000;
                isprogram = true;
                break;
            case 3://hiitcardio
                strtitle = "program/" + val;
                imgbannerprogram.sprite = Resources.Load<Sprite>("sessionsimg/hiitcardio");
                // Case 3 builds 28 entries for session ids 40000 to 40027, and each of the other
                // programs builds 75.
                start = 28;
                nbrsession = 40000;
                isprogram = true;
                break;
            case 10:    //my workout free
                strtitle = "menu/Workout00";
                imgbannerprogram.sprite = Resources.Load<Sprite>("sessionsimg/session1free");
                start = 10;
                nbrsession = 5000;
                isprogram = false;
                break;
            case 11:    //my workout free
                strtitle = "menu/Workout01";
                imgbannerprogram.sprite = Resources.Load<Sprite>("sessionsimg/session3free");
                start = 10;
                nbrsession = 5100;
                isprogram = false;
                break;
            case 12:    //my workout free
                strtitle = "menu/Workout02";
                imgbannerprogram.sprite = Resources.Load<Sprite>("sessionsimg/session4free");
                start = 10;
                nbrsession = 5200;
                isprogram = false;
                break;
            case 13:    //my workout free
                strtitle = "menu/Workout03";
                imgbannerprogram.sprite = Resources.Load<Sprite>("sessionsimg/session5free");
                start = 10;
                nbrsession = 5300;
                isprogram = false;
                break;
        }
        tmpprogramname.text = strtitle;
        int numday = 1;
        yield return new WaitForSeconds(0.1f);
        float delay = 0.2f;
        GameObject objentry;
        // Session ids run from nbrsession to nbrsession + start - 1, and numday numbers the
        // entries from 1 in the same order.
        for (i = nbrsession; i < (start + nbrsession); i++)
        {
            objentry = Instantiate(objprefab);
            objentry.transform.SetParent(objparent.transform);
            objentry.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);

            listexo.sessions sess = GameObject.Find("listsport").GetComponent<listexo>().getsessionbyid(i);

            // A session's listexo holds comma-separated indices into listexercices; "3,7" becomes
            // the title of exercise 3, then ", ", then the title of exercise 7.
            string[] strs = sess.listexo.Split(","[0]);
            string strlistexo = GameObject.Find("listsport").GetComponent<listexo>().listexercices[int.Parse(strs[0])].title;
            for (i2 = 1; i2 < strs.Length; i2++)
            {
                strlistexo = strlistexo + ", " + GameObject.Find("listsport").GetComponent<listexo>().listexercices[int.Parse(strs[i2])].title;
            }
            // The entry gets its session id and a label of the list title followed by its day
            // number.
            objentry.GetComponent<managesessionprogramentry>().setupentry(i, (string)strtitle + " " + numday, strlistexo);
            numday++;
            yield return new WaitForSeconds(delay);
            // The wait shrinks by a factor of 0.3 on each entry (0.2, 0.06, 0.018 s), so the first
            // entries appear one by one and the rest follow almost at once.
            delay = delay * 0.3f;
        }
        // Once the list is filled, it is scrolled back to its top.
        objparent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
        objfreezer.SetActive(false);
    }

    //back with specif case
    public void clickback () {
        // Acts only from the workout or program screen and brings back the start screen with its
        // title and animation.
        if (objprogram.active || objworkout.active)
        {
            objprogram.SetActive(false);
            objworkout.SetActive(false);
            objbtnback.SetActive(false);
            screen0.SetActive(true);
            LocalizedString strtitle = "menu/Banner/title";
            tmptitle.text = strtitle;
            StartCoroutine(animscreen(objsscreen0));
        }
    }

    //close list of sessions of one program (with click or cross ahah)
    public void clickloseprogramlist () {
        // Every object tagged listprogramentry is destroyed, which clears the entries built by
        // ieclickprogram before the list closes.
        GameObject[] objs = GameObject.FindGameObjectsWithTag("listprogramentry");
        foreach (GameObject obj in objs)
        {
            Destroy(obj);
        }
        objprogramlist.SetActive(false);
        // Returns to the screen the list was opened from.
        if (isprogram) {
            objprogram.SetActive(true);
            StartCoroutine(animscreen(objsprogram));
        }
        else
        {
            objworkout.SetActive(true);
            StartCoroutine(animscreen(objsworkout));
        }
    }
}
