/*
 * After a short wait, sizes the image to cover rectcontent while keeping the texture's aspect
 * ratio.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using TMPro;

public class resizeimagehandw : MonoBehaviour {

	public RectTransform rectcontent;

	void Start()
	{
		StartCoroutine(waitandscale());
	}
	IEnumerator waitandscale()
	{
		yield return new WaitForSeconds(0.01f);

		float fwidth=rectcontent.rect.width;
		float fheight=rectcontent.rect.height;
		float fratio=(float)(GetComponent<Image>().sprite.texture.height)/(float)(GetComponent<Image>().sprite.texture.width);

		float fimgw=fwidth;
		float fimgh=fimgw*fratio;
		// If fitting to the width leaves the image too short, fit to the height instead. For
		// example, ratio 0.5 in a 400x300 area gives 400x200, then 600x300.
		if(fimgh<fheight)
		{
			fimgh=fheight;
			fimgw=fimgh/fratio;
		}

		GetComponent<RectTransform>().sizeDelta=new Vector2(fimgw,fimgh);
	}

}
