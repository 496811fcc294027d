/*
 * Fills one recipe list entry with its title, description and photo, tints the done mark when a
 * saved key exists, and on goshow asks the stored object's managenutri to show the recipe by its
 * id.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class manageentryrecipe : MonoBehaviour {

    private int id;
    public GameObject objmanage;

    //prefab
    public TextMeshProUGUI tmptitle;
    public TextMeshProUGUI tmpdescr;
    public Image imgphoto;
    public Image imgdone;
    public Color coloron;

    //setup prefab entrapacelist
    public void gosetup(int id2, string title, string descr, Sprite spr, GameObject objman)
    {
        this.id = id2;
        this.objmanage = objman;
        tmptitle.text = title;
        tmpdescr.text = descr;
        imgphoto.sprite = spr;
        // The saved mark is keyed by title, so entries with the same title share one mark.
        if (PlayerPrefs.HasKey("101fitnessnutrisaverecipe" + title)) {
            imgdone.color = coloron;
        }
    }

    public void goshow () {
        objmanage.GetComponent<managenutri>().clickshowreset(id);
    }
}
