/*
 * Shows a localized reviewer name chosen by nbr, then the stored player age plus agedif. A missing
 * age key reads as 0.
 */
using UnityEngine;
using I2.Loc;
using TMPro;

public class showagereview : MonoBehaviour {

	public int nbr;
	public string txt;

	public int agedif;

	void Start()
	{
		int iagemin=PlayerPrefs.GetInt("101fitnessageplayer");
		iagemin+=agedif;
		LocalizedString name=("paiement/review/name"+nbr.ToString());
		GetComponent<TextMeshProUGUI>().text=(string)name+" - "+iagemin.ToString();

	}
}
