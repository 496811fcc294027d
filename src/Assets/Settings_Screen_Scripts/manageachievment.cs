/*
 * On start, asks menumanager about achievements 0–9 in each of groups 0, 1 and 2, and tints the
 * matching image in imgs0, imgs1 or imgs2 with colon when it is earned.
 */
using UnityEngine;
using UnityEngine.UI;

public class manageachievment : MonoBehaviour {

    public Image[] imgs0;
    public Image[] imgs1;
    public Image[] imgs2;

    public Color colon;


    private int i;
	// Use this for initialization
	void Start () {
        for (i = 0; i < 10; i++)
        {
            if (GameObject.Find("menumanager").GetComponent<menumanager>().hasachivment(0, i) == true)
            {
                imgs0[i].color = colon;
            }
        }
        for (i = 0; i < 10; i++)
        {
            if (GameObject.Find("menumanager").GetComponent<menumanager>().hasachivment(1, i) == true)
            {
                imgs1[i].color = colon;
            }
        }
        for (i = 0; i < 10; i++)
        {
            if (GameObject.Find("menumanager").GetComponent<menumanager>().hasachivment(2, i) == true)
            {
                imgs2[i].color = colon;
            }
        }
    }
}
