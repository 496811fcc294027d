/*
 * Shows one saved custom workout, identified by its index. instanit must run first, because it
 * sets the index used by every PlayerPrefs key. Deleting only sets a flag key and then destroys
 * the entry. gogo opens that workout's session.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
#pragma warning disable 0219
#pragma warning disable 0168

public class manageentrymyprogram : MonoBehaviour
{
    public GameObject objme;
    string strname;

    public InputField inputtitle;
    public TextMeshProUGUI tmptitle;

    int id;

    int i;


    public void instanit(int id2, bool ismodif)
    {
        id = id2;
        strname = PlayerPrefs.GetString("101fitnesscreatemyworkout" + id.ToString());

        tmptitle.text = strname;
        inputtitle.text = strname;
    }

    public void changename(string str)
    {
        // An empty edit is ignored, so the saved name stays unchanged.
        if (str == string.Empty) { return;  }
        strname = str;
        tmptitle.text = strname;
        inputtitle.text = strname;
        PlayerPrefs.SetString("101fitnesscreatemyworkout" + id.ToString(), strname);
    }

    public void deleteit()
    {
        // The name key is left in place. The separate flag marks the workout as deleted.
        PlayerPrefs.SetInt("101fitnesscreatemyworkoutdelete" + id.ToString(), 1);

        Destroy(objme);
    }

    public void gogo()
    {
        GameObject.Find("menumanager").GetComponent<menumanager>().gosessioncreated(id);
    }
}
