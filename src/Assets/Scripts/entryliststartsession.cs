/*
 * Fills one session list row from its arguments and, when pressed, asks the scene object named
 * menumanager to show the explanation for the stored id.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class entryliststartsession : MonoBehaviour {

	public GameObject objbtnexpla;
	public GameObject objbackwhite;
	public GameObject objdrag;
	public TextMeshProUGUI tmptitle;
	public TextMeshProUGUI tmptime;
	public Image imgicon;
	public Sprite[] spr;
	public int idexo;

	public void createentrystartsession(string title,string time,int img,int id,bool iswhite,bool isdragabble)
	{
		idexo=id;
		objbackwhite.SetActive(iswhite);
		objdrag.SetActive(isdragabble);
		// A row with id 0 always hides its explanation button; other ids leave the button as it is
		// in the scene.
		if(id==0)
		{
			objbtnexpla.SetActive(false);
		}
		tmptitle.text=title;
		tmptime.text=time;
		imgicon.sprite=spr[img];
	}

	public void clickexplanation()
	{
		GameObject.Find("menumanager").GetComponent<menumanager>().showexplanation(idexo);
	}
}
