/*
 * Drives the settings screen. On start it fills the profile panel from PlayerPrefs: name, avatar,
 * target and current weight, calorie estimate, level, achievement text and favorite count; it also
 * hides the pro buttons for pro users. Button handlers open sub-panels, switch between the main
 * panel and tabs, and open mail, store and blog links. Other handlers reset saved data, apply
 * promo codes and update the weight target both locally and on the backend. Level, achievement and
 * calendar work is handed to the scene's menumanager, and purchases to Purchaser.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Net.Mail;
using UnityEngine.UI;
using System.IO;
using TMPro;
using I2.Loc;
using Facebook.Unity;

public class managesetting : MonoBehaviour {

	public GameObject objme;
	public GameObject objmain;
	public GameObject objbtnpro;
	public GameObject objbtnpro2;
	public GameObject objpromo;
	public GameObject objlevel;
	public GameObject objachivment;
	public GameObject prefabfavorite;
	public GameObject objpromohide;

	/// <summary>
	/// Sub-panels shown by index through gotab; goback hides every one of them.
	/// </summary>
	public GameObject[] objtabs;

	public InputField inputpromo;
	public TextMeshProUGUI tmpcurrentweight;
	public TextMeshProUGUI tmpcurlevel;
	public TextMeshProUGUI tmpcurachievment;
	public TextMeshProUGUI tmpweighttarget;
	public TextMeshProUGUI tmpcalorie;
	public TextMeshProUGUI tmpcurfavorite;

	public Image imgavatar;

	/// <summary>
	/// Shared loop counter reused by goback and gopromo.
	/// </summary>
	int i;


	void Start()
	{
		GameObject.Find("playername").GetComponent<TextMeshProUGUI>().text=PlayerPrefs.GetString("101fitnessname");

		// A locally saved profile picture takes priority; the stored profile id is used to fetch a
		// remote picture only when no such file exists.
		if(File.Exists(Application.persistentDataPath+"/pictureprofile"))
		{
			byte[] bytes=File.ReadAllBytes(Application.persistentDataPath+"/pictureprofile");
			// LoadImage resizes this 1x1 placeholder to the decoded image's real size, which the
			// sprite rectangle then uses.
			Texture2D tex=new Texture2D(1,1);
			tex.LoadImage(bytes);
			imgavatar.sprite=Sprite.Create(tex,new Rect(0,0,tex.width,tex.height),Vector2.zero);
		}
		else if(PlayerPrefs.HasKey("101fitnessfbid"))
		{
			StartCoroutine(loadfbpicture(PlayerPrefs.GetString("101fitnessfbid")));
		}

		if(PlayerPrefs.HasKey("101profitness"))
		{
			objbtnpro.SetActive(false);
			objbtnpro2.SetActive(false);
		}

		tmpweighttarget.text=PlayerPrefs.GetFloat("101fitnessweighttarget").ToString()+" kg";
		tmpcalorie.text=getcalorietarget()+" kcal";
		// Current weight is truncated to whole kilograms for display, e.g. 72.8 shows as 72 kg,
		// while the target keeps its decimals.
		int t=(int)PlayerPrefs.GetFloat("101fitnessweight");
		tmpcurrentweight.text=t.ToString() +" kg";
		int p=PlayerPrefs.GetInt("101fitnesspoints");
		int lev=GameObject.Find("menumanager").GetComponent<menumanager>().getlevel(p);
		LocalizedString str=("settings/Level"+lev.ToString());
		tmpcurlevel.text=str;

		tmpcurachievment.text=GameObject.Find("menumanager").GetComponent<menumanager>().getachievmentinfo();

		int nbsession=0;
		if(PlayerPrefs.HasKey("101fitness_favorite"))
		{
			// Favorites are stored as one comma-separated string, so the count is its number of
			// entries, e.g. "3,7,12" gives 3.
			string[] str1=PlayerPrefs.GetString("101fitness_favorite").Split(","[0]);
			nbsession=str1.Length;
		}

		str=("settings/Session");
		// Only counts above one use the plural key, so zero and one both read as singular.
		if(nbsession>1)
		{
			str=("settings/Sessions");
		}

		tmpcurfavorite.text=nbsession.ToString()+" "+(string)str;

		// The promo entry is shown only when the localized flag equals "1", so it can differ per
		// language.
		str=("promo/actif");
		if((string)str=="1")
		{
			objpromohide.SetActive(true);
		}
		else
		{
			objpromohide.SetActive(false);
		}
	}
	/// <summary>
	/// Downloads the large profile image for the given id and replaces the avatar once the request
	/// completes.
	/// </summary>
	IEnumerator loadfbpicture(string strid)
	{
		string picurl="https://graph.facebook.com/" + strid + "/picture?type=large&return_ssl_resources=1";
		WWW loader = new WWW(picurl);
		yield return loader;
		imgavatar.sprite=Sprite.Create(loader.texture,new Rect(0,0,loader.texture.width,loader.texture.height),new Vector2(0,0));
	}
	public void newpicture(Sprite spr)
	{
		imgavatar.sprite=spr;
	}

	/// <summary>
	/// Writes the texture as PNG under the persistent data path; Start reads the avatar back from
	/// the file named pictureprofile there.
	/// </summary>
	void saveimg(Texture2D texture,string filename)
	{
		File.WriteAllBytes(Application.persistentDataPath+"/"+filename, texture.EncodeToPNG());
	}

	public void clickcalendar()
	{
		GameObject.Find("menumanager").GetComponent<menumanager>().gocalendar();
	}

	public void clicklevel()
	{
		objlevel.SetActive(true);
	}
	public void clickachievment()
	{
		objachivment.SetActive(true);
	}

	public void clickpro()
	{
		GameObject.Find("menumanager").GetComponent<menumanager>().showgopro();
	}

	public void clickfavorite()
	{
		prefabfavorite.SetActive(true);
	}


	public void clickrestore()
	{
		GameObject.Find("Purchaser").GetComponent<Purchaser>().RestorePurchases();
	}

	/// <summary>
	/// Clears every PlayerPrefs key except the pro flag and the language index, which are read
	/// before DeleteAll and written back afterwards, then loads the login scene.
	/// </summary>
	public void resetall()
	{
		bool ispro=false;
		if(PlayerPrefs.HasKey("101profitness"))
		{
			ispro=true;
		}

		int curlg=PlayerPrefs.GetInt("101fitnesslg");

		PlayerPrefs.DeleteAll();
		if(ispro)
		{
			PlayerPrefs.SetInt("101profitness",1);
		}
		PlayerPrefs.SetInt("101fitnesslg",curlg);
		Application.LoadLevel("login");
	}

	/// <summary>
	/// Hides the main panel and shows the tab at index val, which must lie within objtabs.
	/// </summary>
	public void gotab(int val)
	{
		objmain.SetActive(false);
		objtabs[val].SetActive(true);
	}

	public void goback()
	{
		for(i=0;i<objtabs.Length;i++)
		{
			objtabs[i].SetActive(false);
		}
		objmain.SetActive(true);
	}

	public void goblog()
	{
		LocalizedString lg=("short/linkblog");
		Application.OpenURL((string)lg);
	}

	public void clicksendemail()
	{
		string to = "support@mail.example";
		// Subject and body embed the player id, name, email and device details, and both are
		// escaped before being placed in the mailto query.
		string subject = MyEscapeURL("[101FITNESS]"+PlayerPrefs.GetInt("101fitnessidplayer").ToString());
		string body = MyEscapeURL("Please type your message here\n\n\n\n"+
			PlayerPrefs.GetString("101fitnessname")+"________\n\nPlease Do Not Modify This\n\n"+
			"Model: "+SystemInfo.deviceModel+"\n\n"+
			"OS: "+SystemInfo.operatingSystem+"\n\n"+
			"Ticket ID : "+PlayerPrefs.GetInt("101fitnessidplayer").ToString()+"\n\n"+
			"Email : "+PlayerPrefs.GetString("101fitnessemail")+"\n\n"+
			"________");
		Application.OpenURL("mailto:"+to+"?subject="+subject+"&body="+body);
	}

	string MyEscapeURL (string url)
	{
		return WWW.EscapeURL(url).Replace("+","%20");
	}

	public void gorate()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.dalretro.fitness");
	}

	public void gopromo()
	{
		// Empty input is ignored; otherwise the field is cleared before the code is compared.
		if(inputpromo.text.Length<1)
		{
			return;
		}
		bool isok=false;
		string inputpromocode=inputpromo.text;
		inputpromo.text=string.Empty;

		LocalizedString lgpromo;
		// Compares against localized codes 1 through 9; any match spawns the promo object once,
		// after the loop.
		for(i=1;i<10;i++)
		{
			lgpromo=("promo/code"+i.ToString());
			string str=lgpromo;
			if(inputpromocode==str)
			{
				isok=true;
			}
		}
		if(isok)
		{
			Instantiate(objpromo);
		}

		if(inputpromocode=="debug")
		{
			opendebug();
		}

		// A separate localized code goes straight to a subscription purchase instead of spawning
		// the promo object.
		lgpromo=("promo/code3months");
		if(inputpromocode==(string)lgpromo)
		{
			GameObject.Find("Purchaser").GetComponent<Purchaser>().BuySubscription(5);
		}
	}

	/// <summary>
	/// Shows the debugger panel by setting its scale back to one.
	/// </summary>
	public void opendebug()
	{
		GameObject.Find("debugger").GetComponent<RectTransform>().localScale=new Vector3(1f,1f,1f);
	}

	public void quitapp()
	{
		Application.Quit();
	}
	public void clickclose()
	{
		Destroy(objme);
	}

	public void goupdateuserinfo(string url)
	{
		StartCoroutine(updateuserinfo(url));
	}
	/// <summary>
	/// Logs the URL, then sends a GET request; the response is waited for but never read.
	/// </summary>
	IEnumerator updateuserinfo(string url)
	{
		Debug.Log(url);
		WWW www = new WWW(url);
		yield return www;
	}

	public void changeweighttarget(string str)
	{
		// Text that cannot be parsed becomes 0 and fails the range check. Only values strictly
		// between 35 and 150 are saved, so "150" is rejected while "72.5" is stored, shown as
		// typed and sent to the backend.
		float fval=float.TryParse(str,out float parsedval)?parsedval:0f;
		if(fval>35f && fval<150f)
		{
			PlayerPrefs.SetFloat("101fitnessweighttarget",fval);
			tmpweighttarget.text=str+" kg";
			StartCoroutine(iechangetargetweight(str));
		}
	}
	IEnumerator iechangetargetweight(string str)
	{
		// Escapes the typed value and sends it together with the player id; the response is not
		// checked.
		str=WWW.EscapeURL(str);
		string strid=PlayerPrefs.GetInt("101fitnessidplayer").ToString();
		string url="https://backend.example/101fitness/2_2/101fitnessupdatetargetweight2_2.php?id="+strid+"&weight="+str;
		WWW www = new WWW(url);
		yield return www;
	}

	/// <summary>
	/// Estimates daily calories from weight, height (stored in cm and converted to metres), age and
	/// sex. The result is scaled by activity (1.4, 1.6 or 1.75 for levels 0, 1 and other) and by
	/// goal (0.9, 1 or 1.1 for goals 0, 1 and other). Example: male, 70 kg, 175 cm, age 30, level
	/// 1, goal 0 gives 1701.435; times 1.6 is 2722.296, and times 0.9 is 2450.07, returned as
	/// "2450".
	/// </summary>
	string getcalorietarget()
	{
		string str=string.Empty;
		float iCaloies=0f;
		float my_weight=PlayerPrefs.GetFloat("101fitnessweight");
		float my_height=PlayerPrefs.GetFloat("101fitnessheight")/100f;
		float my_age=PlayerPrefs.GetInt("101fitnessageplayer");
		float my_activity_level=1f;
		if(PlayerPrefs.GetInt("101fitnesslevel")==0)
		{
			my_activity_level=1.4f;
		}
		else if(PlayerPrefs.GetInt("101fitnesslevel")==1)
		{
			my_activity_level=1.6f;
		}
		else
		{
			my_activity_level=1.75f;
		}
			float my_body_goal=1f;
		if(PlayerPrefs.GetInt("101fitnessgoal")==0)
		{
			my_body_goal=0.9f;
		}
		else if(PlayerPrefs.GetInt("101fitnessgoal")==1)
		{
			my_body_goal=1f;
		}
		else
		{
			my_body_goal=1.1f;
		}

		// One coefficient set is used for male and another for everyone else; with height in
		// metres, 500 per metre equals 5 per cm.
		if(PlayerPrefs.GetInt("101fitnessfbismale")==1)
		{
			iCaloies=13.7516f * my_weight + 500f * my_height - 6.755f * my_age + 66.473f;
		}
		else
		{
			iCaloies=9.5634f * my_weight + 184.96f * my_height - 4.6756f * my_age + 655.1f;
		}

			iCaloies*=my_activity_level;
			iCaloies*=my_body_goal;



		// Truncated, not rounded, to an integer string.
		str=((int)iCaloies).ToString();
		return str;
	}
}
