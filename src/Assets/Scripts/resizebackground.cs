/*
 * Sizes the image to cover the screen. It first fits the image to the width, and if that leaves it
 * shorter than the screen, it fits to the height instead.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class resizebackground : MonoBehaviour {

	void Start()
	{
		float rw=Screen.width/GameObject.Find("listsport").GetComponent<listexo>().fratiocanvasw;
		float rh=Screen.height/GameObject.Find("listsport").GetComponent<listexo>().fratiocanvasw;
		Sprite spr=GetComponent<Image>().sprite;
		float fxo=spr.texture.width;
		float fyo=spr.texture.height;
		Vector2 vectz=new Vector2(rw,rw*fyo/fxo);
		// For example, a 2000x1000 texture with rw 1000 gets height 500; if rh is 800, the size
		// becomes 1600x800.
		if(vectz.y<rh)
		{
			Debug.Log("YES");
			vectz=new Vector2(rh*fxo/fyo,rh);
		}
		GetComponent<RectTransform>().sizeDelta=vectz;

	}

}
