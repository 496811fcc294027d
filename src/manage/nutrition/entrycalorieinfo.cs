/*
 * Shows a name and a calorie text on the two text fields of one list entry.
 */
using UnityEngine;
using TMPro;


public class entrycalorieinfo : MonoBehaviour
{
    public TextMeshProUGUI tmpname;
    public TextMeshProUGUI tmpcal;

    public void showinfo (string strname, string strcal) {
        tmpname.text = strname;
        tmpcal.text = strcal;
    }

}
