/*
 * Edits app preferences. Start loads the sound and reminder flags, the reminder time and the
 * current language into fields, input boxes and toggle sprites. The toggle and language handlers
 * change only this local state and the labels, and nothing is persisted until clicksave writes it.
 * Saving with a different language switches the localization language and reloads the main scene;
 * otherwise control returns to the settings main panel.
 */
using UnityEngine;
using I2.Loc;
using TMPro;
using UnityEngine.UI;

public class managesettinginapp : MonoBehaviour {

	public GameObject objmain;


	bool sound;
	bool notif;
	int hours;
	int mins;

	public Sprite togleon;
	public Sprite togleoff;

	public string strlg;
	public string lg;
	/// <summary>
	/// Language at the time the screen opened; clicksave reloads the scene only when lg differs
	/// from it.
	/// </summary>
	public string lgstart;

	void Start()
	{
		LocalizedString curlg=("settings/curlg");
		lg=curlg;
		lgstart=lg;
		GameObject.Find("txtlgslctd").GetComponent<TextMeshProUGUI>().text=lg;


		if(PlayerPrefs.GetInt("101fitnessnotif")==1)
		{
			notif=true;
		}
		else
		{
			notif=false;
		}
		if(notif)
		{
			GameObject.Find("swichnotif").GetComponent<Image>().sprite=togleon;
		}
		else
		{
			GameObject.Find("swichnotif").GetComponent<Image>().sprite=togleoff;
		}

		if(PlayerPrefs.GetInt("101fitnesssound")==1)
		{
			sound=true;
		}
		else
		{
			sound=false;
		}
		if(sound)
		{
			GameObject.Find("swichmusic").GetComponent<Image>().sprite=togleon;
		}
		else
		{
			GameObject.Find("swichmusic").GetComponent<Image>().sprite=togleoff;
		}

		hours=PlayerPrefs.GetInt("101fitnessnotifhours");
		mins=PlayerPrefs.GetInt("101fitnessnotifminutes");
		// Minutes are zero-padded to two digits, e.g. 5 shows as "05", while hours are not padded.
		if(mins<10)
		{
			GameObject.Find("InputFieldminutes").GetComponent<InputField>().text="0"+mins.ToString();
		}
		else
		{
			GameObject.Find("InputFieldminutes").GetComponent<InputField>().text=mins.ToString();
		}
		GameObject.Find("InputFieldhours").GetComponent<InputField>().text=hours.ToString();
	}

	public void clicknotif()
	{
		notif=!notif;
		if(notif)
		{
			GameObject.Find("swichnotif").GetComponent<Image>().sprite=togleon;
		}
		else
		{
			GameObject.Find("swichnotif").GetComponent<Image>().sprite=togleoff;
		}
	}

	public void clicksound()
	{
		sound=!sound;
		if(sound)
		{
			GameObject.Find("swichmusic").GetComponent<Image>().sprite=togleon;
		}
		else
		{
			GameObject.Find("swichmusic").GetComponent<Image>().sprite=togleoff;
		}
	}

	public void clicklg(int val)
	{
		// The selected language name comes from the localized entry for index val and replaces lg.
		LocalizedString curlg=("settings/lg/"+val.ToString());
		lg=curlg;
		GameObject.Find("txtlgslctd").GetComponent<TextMeshProUGUI>().text=lg;
	}


	public void clicksave()
	{
		if(sound)
		{
			PlayerPrefs.SetInt("101fitnesssound",1);
		}
		else
		{
			PlayerPrefs.SetInt("101fitnesssound",0);
		}
		if(notif)
		{
			PlayerPrefs.SetInt("101fitnessnotif",1);
		}
		else
		{
			PlayerPrefs.SetInt("101fitnessnotif",0);
		}

		// Fields that cannot be parsed become -1, which fails the range checks below, so the
		// stored time stays unchanged. Hours "24" and minutes "60" are ignored the same way, while
		// "7" and "05" are saved as 7 and 5.
		int newhours=int.TryParse(GameObject.Find("InputFieldhours").GetComponent<InputField>().text,out int parsedhours)?parsedhours:-1;
		int newmin=int.TryParse(GameObject.Find("InputFieldminutes").GetComponent<InputField>().text,out int parsedmin)?parsedmin:-1;
		if(newhours>=0 && newhours<24)
		{
			PlayerPrefs.SetInt("101fitnessnotifhours",newhours);
		}
		if(newmin>=0 && newmin<60)
		{
			PlayerPrefs.SetInt("101fitnessnotifminutes",newmin);
		}
		if(lg!=lgstart)
		{
			LocalizationManager.CurrentLanguage=lg;
			// The exercise list reloads its texts for the new language before the scene is
			// reloaded.
			GameObject.Find("listsport").GetComponent<listexo>().reloadnewlanguage();
			Application.LoadLevel("main");
		}
		else
		{
			objmain.GetComponent<managesetting>().goback();
		}
	}
}
