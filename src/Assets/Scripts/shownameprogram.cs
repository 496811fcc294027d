/*
 * Shows the localized program name whose term is built from the stored goal id.
 */
using UnityEngine;
using TMPro;
using I2.Loc;

public class shownameprogram : MonoBehaviour {

	void Start()
	{
		int gid=PlayerPrefs.GetInt("101fitnessgoal");
		LocalizedString name=("program/"+gid.ToString());
		GetComponent<TextMeshProUGUI>().text=name;
	}
}
