/*
 * Runs a registration wizard whose panels are switched on and off in order, with a localized step
 * caption above them. Start shows the first panel, seeds default profile values in PlayerPrefs and
 * schedules a delayed prompt to pick a sex. Each next button first parses its input fields into
 * the private fields. The wizard only moves on when parsing succeeds. The last step saves every
 * value and derives a player coefficient from the weight, age and level gathered in earlier steps.
 * changevaluelogin separately strips characters from the account fields and enables the login
 * button once they look complete.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class manageregisterformv2 : MonoBehaviour
{
	public TMPro.TextMeshProUGUI tmpstep;
	public GameObject[] panels;
	public Button btn1, btn3, btnlogin;

	public Color colon;
	public Image imgmale, imgfemale;

	public Sprite sprbtnon,sprbtnoff;

	public InputField fieldage, fieldweight, fieldheight, fieldtarget;
	private int iage;
	private int igoal, ilevel;
	private float fweight, fheight, ftarget;

	void Start()
	{
		string strstep1="";
		I2.Loc.LocalizedString locstep = "register/step";
		strstep1 = locstep;
		strstep1=strstep1.Replace("%1","1");
		// The total is panels.Length-1, so the last panel is not counted as a step; with four
		// panels this reads step 1 of 3.
		strstep1=strstep1.Replace("%2",(panels.Length-1).ToString());
		tmpstep.text=strstep1;
		panels[0].SetActive(true);
		//default values
		PlayerPrefs.SetInt("101fitnessageplayer", 25);
		// These seeds, along with the age seed above, are overwritten by clicknextstep3 when the
		// user finishes step 3.
		PlayerPrefs.SetFloat("101fitnessweight", 70f);
		PlayerPrefs.SetFloat("101fitnessheight", 70f);
		PlayerPrefs.SetInt("101fitnesssound", 1);

		//analytics
		Analytics.CustomEvent("101Fitness_Register_0");
		//hightlight sex
		StartCoroutine(waitohighligthsex());
	}

	public void clicksex(bool ismale)
	{
		btn1.interactable = true;
		// Male is the default and only the else branch changes it.
		Gender genderselect=Gender.Male;
		if (ismale)
		{
			// Setting this key here is what stops waitohighligthsex from showing its prompt.
			PlayerPrefs.SetInt("101fitnessfbismale", 1);
			imgmale.color = colon;
			imgfemale.color = Color.white;
		}
		else
		{
			genderselect=Gender.Female;
			PlayerPrefs.SetInt("101fitnessfbismale", 0);
			imgfemale.color=colon;
			imgmale.color = Color.white;
		}
		//analytics
		Analytics.SetUserGender(genderselect);
	}
	public GameObject objhighlightsex;
	private IEnumerator waitohighligthsex()
	{
		yield return new WaitForSeconds(8.0f);
		// PlayerPrefs persists, so a value saved by an earlier run also suppresses the highlight.
		if (!PlayerPrefs.HasKey("101fitnessfbismale"))
		{
			objhighlightsex.SetActive(true);
		}
	}


	
	public void clicknextstep1()
	{
		// The button is disabled while checking and re-enabled on any failed parse, so panel 0
		// stays shown until all three fields parse.
		btn1.interactable=false;
		if (!int.TryParse(fieldage.text, out iage) || !float.TryParse(fieldweight.text, out fweight) || !float.TryParse(fieldheight.text, out fheight))
		{
			btn1.interactable=true;
			return;
		}
		panels[0].SetActive(false);
		panels[1].SetActive(true);


		string strstep2 = "";
		I2.Loc.LocalizedString locstep = "register/step";
		strstep2 = locstep;
		strstep2 = strstep2.Replace("%1", "2");
		strstep2 = strstep2.Replace("%2", (panels.Length-1).ToString());
		tmpstep.text = strstep2;
		//analytics
		Analytics.CustomEvent("101Fitness_Register_1");
		string annee = System.DateTime.Now.ToString("yyyy");
		// The birth year is approximate: the current year minus the age, so age 30 in year Y
		// reports Y-30.
		int ian = int.Parse(annee);
		Analytics.SetUserBirthYear(ian - iage);
	}

	//===========
	public void clicklevel(int val)
	{
		// Only stored here; it is saved and used by getcoef in clicknextstep3.
		ilevel=val;
		panels[1].SetActive(false);
		panels[2].SetActive(true);
		//analytics
		Analytics.CustomEvent("101Fitness_Register_2");
	}
	public void clickgoal(int val)
	{
		igoal=val;

	  	// The buttons are looked up by name on every call, and val must be 0, 1 or 2 for the
	  	// lookup below to find a button.
	  	GameObject.Find("Buttongoal0").GetComponent<Image>().sprite = sprbtnoff;
	  	GameObject.Find("Buttongoal1").GetComponent<Image>().sprite = sprbtnoff;
	  	GameObject.Find("Buttongoal2").GetComponent<Image>().sprite = sprbtnoff;
		GameObject.Find("Buttongoal"+val).GetComponent<Image>().sprite=sprbtnon;
		btn3.interactable=true;
	}

	public void clicknextstep3()
	{
		btn3.interactable=false;
		// Only the target is parsed here; age, weight and height were already parsed in
		// clicknextstep1.
		if (!float.TryParse(fieldtarget.text, out ftarget))
		{
			btn3.interactable=true;
			return;
		}
		panels[2].SetActive(false);
		panels[3].SetActive(true);
		//title

		string strstep3 = "";
		I2.Loc.LocalizedString locstep = "register/step";
		strstep3 = locstep;
		strstep3 = strstep3.Replace("%1", "3");
		strstep3 = strstep3.Replace("%2", (panels.Length-1).ToString());
		tmpstep.text = strstep3;
		//analytics
		Analytics.CustomEvent("101Fitness_Register_3");
		//save infos
		PlayerPrefs.SetInt("101fitnessageplayer", iage);
		PlayerPrefs.SetFloat("101fitnessweight", fweight);
		PlayerPrefs.SetFloat("101fitnessheight", fheight);
		PlayerPrefs.SetInt("101fitnesslevel", ilevel);
		PlayerPrefs.SetInt("101fitnessgoal", igoal);
		PlayerPrefs.SetInt("101fitnessnotif", 1);
		PlayerPrefs.SetFloat("101fitnessweighttarget", ftarget);

		// Runs after saving and reads the same fields, so it needs steps 1 and 2 to have set them.
		getcoef();
	}

	private void getcoef()
	{
		float fcoefplayer=1;
		// Weight 100 gives 1.6-0.75=0.85; up to 80 the factor stays 1, and at 120 the formula
		// reaches 0.7, matching the flat branch.
		if (fweight>120)
		{
			fcoefplayer*=0.7f;
		}
		else if (fweight>80)
		{
			fcoefplayer*=1.6f-(0.0075f*fweight);
		}


		// Age 50 gives 1.7-1.0=0.7; at 60 the formula reaches 0.5, matching the flat branch.
		if (iage>60)
		{
			fcoefplayer*=0.5f;
		}
		else if (iage>35)
		{
			fcoefplayer*=1.7f-(0.02f*iage);
		}


		// Level 1 leaves the value unchanged; weight 100, age 50 and level 2 give
		// 0.85*0.7*1.25≈0.74.
		if (ilevel == 0)
		{
			fcoefplayer *= 0.85f;
		}
		else if (ilevel == 2)
		{
			fcoefplayer *= 1.25f;
		}

		Debug.Log ("Coef player : " + fcoefplayer);

		PlayerPrefs.SetFloat ("101fitnesscoef", fcoefplayer);
	}

	public void changevaluelogin()
	{
		// Each field's text is cleaned and written back, so the removed characters disappear as
		// the user types.
		string str=GameObject.Find("InputFieldregName").GetComponent<InputField>().text;
		str=str.Replace("&",string.Empty);
		str=str.Replace("%",string.Empty);
		str=str.Replace("$",string.Empty);
		str=str.Replace("@",string.Empty);
		str=str.Replace("!",string.Empty);
		str=str.Replace("*",string.Empty);
		GameObject.Find("InputFieldregName").GetComponent<InputField>().text=str;

		string str1=GameObject.Find("InputFieldregEmail").GetComponent<InputField>().text;
		str1=str1.Replace("&",string.Empty);
		str1=str1.Replace("%",string.Empty);
		str1=str1.Replace("$",string.Empty);
		str1=str1.Replace("!",string.Empty);
		str1=str1.Replace("*",string.Empty);
		GameObject.Find("InputFieldregEmail").GetComponent<InputField>().text=str1;
		// "@"[0] is the '@' char, and exactly one '@' yields two parts, which the check below
		// requires.
		string[] tab=str1.Split("@"[0]);

		string str2=GameObject.Find("InputFieldregPass").GetComponent<InputField>().text;
		str2=str2.Replace("&",string.Empty);
		str2=str2.Replace("%",string.Empty);
		str2=str2.Replace("$",string.Empty);
		str2=str2.Replace("@",string.Empty);
		str2=str2.Replace("!",string.Empty);
		str2=str2.Replace("*",string.Empty);
		GameObject.Find("InputFieldregPass").GetComponent<InputField>().text=str2;
		// The name needs at least 3 characters, and the email and password need at least 4 each
		// after stripping.
		if (str.Length>2 && str1.Length>3 && str2.Length>3 && tab.Length==2)
		{
			btnlogin.interactable=true;
		}
		else
		{
			btnlogin.interactable=false;
		}
	}

	public void visitpolicy()
	{
		 Application.OpenURL("http://www.apppolicy.example/terms");
	}
}
