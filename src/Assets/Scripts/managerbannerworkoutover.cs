/*
 * Forwards the banner's click to gameover on objmanage's manageexov2.
 */
using UnityEngine;

public class managerbannerworkoutover : MonoBehaviour {

	public GameObject objmanage;

	public void clickover()
	{
		objmanage.GetComponent<manageexov2>().gameover();
	}
}
