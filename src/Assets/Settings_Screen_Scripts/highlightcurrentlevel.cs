/*
 * Highlights the current level's row, found from stored points by menumanager, by recoloring its
 * image and two texts.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class highlightcurrentlevel : MonoBehaviour {

    public Image[] imgs;

    public TextMeshProUGUI[] tmps;
    public TextMeshProUGUI[] tmps2;

    public Color colhighlight;
	
    void Start()
    {
        int totalpoints = PlayerPrefs.GetInt("101fitnesspoints");

        int level = GameObject.Find("menumanager").GetComponent<menumanager>().getlevel(totalpoints);

        // Levels count from 1, so level 1 uses index 0 of each array.
        imgs[level - 1].color = colhighlight;
        tmps[level - 1].color = Color.white;
        tmps2[level - 1].color = Color.black;
    }
}
