/*
 * Rate popup: rating records the stored version number as the rated version, opens the store page,
 * then closes the popup.
 */
using UnityEngine;

public class poprateus : MonoBehaviour {

    public GameObject objme;

	public void nono()
    {
        Destroy(objme);
    }

    public void rateus()
    {
        PlayerPrefs.SetFloat("101fitnessrated", PlayerPrefs.GetFloat("101fitnessversion"));

        Application.OpenURL("https://play.google.com/store/apps/details?id=com.dalretro.fitness");

        nono();
    }
}
