using UnityEngine;

public class managerestore : MonoBehaviour {

    public GameObject objme;

	// Use this for initialization
	void Start () {
        // Hides objme as soon as this component starts.
        objme.SetActive(false);
    }
}
