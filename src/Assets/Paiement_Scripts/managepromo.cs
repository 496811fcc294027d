/*
 * Promo popup that destroys itself in any frame where the subscription key exists, and starts
 * purchase option 4 through the scene's Purchaser on click.
 */
using UnityEngine;

public class managepromo : MonoBehaviour {

    public GameObject objme;

	void Update () {
        if (PlayerPrefs.HasKey("101profitness"))
        {
            nono();
        }
    }

    public void nono()
    {
        Destroy(objme);
    }

    public void gobuy()
    {
        GameObject.Find("Purchaser").GetComponent<Purchaser>().BuySubscription(4);
    }
}
