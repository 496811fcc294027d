/*
 * Fills one calendar day cell and forwards taps on it: setupcalendar stores the number, colours
 * and clickable flag, and goclick passes the stored day to managecalendar.clickonafter only when
 * clickable.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class manageentrycalendar : MonoBehaviour {
    public TextMeshProUGUI tmpnbr;
    public Image img;
    int day;
    bool clickable;

    public void setupcalendar(int val, Color col, Color coltext, bool clickable2)
    {
        tmpnbr.text = val.ToString();
        tmpnbr.color = coltext;
        img.color = col;
        clickable = clickable2;
        day = val;
    }

    public void goclick()
    {
        if (clickable==false)
        {
            return;
        }
        GameObject.Find("Canvascalendar(Clone)").GetComponent<managecalendar>().clickonafter(day);

    }
}
