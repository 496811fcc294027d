/*
 * After a short wait, sets the image width to either the screen width in canvas units or
 * rectcontent's width. The height then follows from the texture's aspect ratio.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using TMPro;

public class resizeimage : MonoBehaviour {

	public RectTransform rectcontent;
	public bool isfullscreen;

	void Start()
	{
		StartCoroutine(waitandscale());
	}
	IEnumerator waitandscale()
	{
		yield return new WaitForSeconds(0.01f);
		float fwidth=0f;
		if(isfullscreen)
		{
			fwidth=Screen.width/GameObject.Find("listsport").GetComponent<listexo>().fratiocanvasw;
		}
		else
		{
			fwidth=rectcontent.rect.width;
		}
		float fimgw=GetComponent<Image>().sprite.texture.width;
		float fimgh=GetComponent<Image>().sprite.texture.height;
		// For example, width 500 and a 1000x2000 texture give a size of 500x1000.
		Vector2 v2size=new Vector2(fwidth,fimgh*fwidth/fimgw);
		GetComponent<RectTransform>().sizeDelta=v2size;
	}

}
