using UnityEngine;

public class activeifios : MonoBehaviour {

    public GameObject objme;

    // Use this for initialization
    void Start () {
        objme.SetActive(false);
    }
}
