/*
 * Fills an achievement popup with two localized texts chosen by category and value, and shares a
 * screenshot of it. clickshare runs a coroutine that shows extra objects, captures and shares the
 * screen, then hides them again. clickquit destroys the popup.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using I2.Loc;
using AppAdvisory.SharingSystem;

public class manageunlockachivment : MonoBehaviour
{
    public GameObject objme;

    public TextMeshProUGUI tmpdescr;
    public TextMeshProUGUI tmpachiv;

    private int i;

    public GameObject[] objtodisplayscreenshot;

    public void newachievment(int cat, int val)
    {
        Debug.Log("New achiv cat : " + cat + " - val : " + val);

        // Subtracts one to get the key suffix, so a val of 3 reads the keys ending in /2.
        val--;

        LocalizedString _MyLocalizedString;
        LocalizedString _MyLocalizedString2;

        // Category 0 selects the days-in-a-row keys and 1 the workout-minutes keys. Any other
        // value falls through to the session keys.
        if(cat == 0)
        {
            _MyLocalizedString = "settings/achievment/unlock/days/" + val.ToString();
            _MyLocalizedString2 = "settings/achievment/daysrow/" + val.ToString();
        }
        else if (cat == 1)
        {
            _MyLocalizedString = "settings/achievment/unlock/minutes/" + val.ToString();
            _MyLocalizedString2 = "settings/achievment/minutesworkout/" + val.ToString();
        }
        else
        {
            _MyLocalizedString = "settings/achievment/unlock/session/" + val.ToString();
            _MyLocalizedString2 = "settings/achievment/sessionover/" + val.ToString();
        }

        string strtemp = _MyLocalizedString;
        tmpdescr.text = strtemp;

        string strtemp2 = _MyLocalizedString2;
        tmpachiv.text = strtemp2;
    }

    public void clickshare()
    {
        StartCoroutine(ieclickshare());
    }

    /// <summary>
    /// The objects stay active during the capture and both waits, so they are hidden 0.8 seconds
    /// after the capture call.
    /// </summary>
    IEnumerator ieclickshare()
    {
        for (i = 0; i < objtodisplayscreenshot.Length; i++)
        {
            objtodisplayscreenshot[i].SetActive(true);
        }
        VSSHARE.DOTakeScreenShot();

        yield return new WaitForSeconds(0.5f);

        VSSHARE.DOShareonFB();

        yield return new WaitForSeconds(0.3f);

        for (i = 0; i < objtodisplayscreenshot.Length; i++)
        {
            objtodisplayscreenshot[i].SetActive(false);
        }
    }

    public void clickquit()
    {
        Destroy(objme);
    }
}
