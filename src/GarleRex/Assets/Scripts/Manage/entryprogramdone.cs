/*
 * Fills a finished-program list entry by copying its title, date and time strings into three text
 * labels.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
#pragma warning disable 0219
#pragma warning disable 0168

public class entryprogramdone : MonoBehaviour
{
    public TextMeshProUGUI tmptitle;
    public TextMeshProUGUI tmpdate;
    public TextMeshProUGUI tmptime;

    public void setupentryprogramdone(string title, string date, string time)
    {
        tmptitle.text = title;
        tmpdate.text = date;
        tmptime.text = time;
    }

}
