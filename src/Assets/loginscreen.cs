/*
 * Runs the first-run account screen. On start it either re-checks a stored player id with the
 * server or shows the registration panel and starts FB SDK setup. An account can be made by email
 * and password, as a guest with only a name, or through an FB login; isregisterfb decides whether
 * the FB path registers a new account or looks up an existing one. Successful paths store the
 * player id the server returns in PlayerPrefs. The FB paths then run checkifpro, which uploads
 * local history once, refreshes the pro flag and history, and loads the main scene. objwait is
 * shown while a request is pending.
 */
namespace Facebook.Unity.Example
{
	using UnityEngine;
	using UnityEngine.UI;
	using UnityEngine.Analytics;
	using System;
	using System.Collections;
	using System.Globalization;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;

	public class loginscreen : MonoBehaviour
	{

		private static bool IsAuthenticated = false;
		private static bool IsUserInfoLoaded = false;

		/// <summary>
		/// Chooses the branch in goregisterinfofb. btnregisterfacebook sets it true, which creates
		/// a new account. btnloginfacebook sets it false, which looks up an existing account by FB
		/// id.
		/// </summary>
		private bool isregisterfb = false;

		/// <summary>
		/// Shared loop counter for the history loops in checkifpro, deleteallhistory and
		/// iesavehistotoserver.
		/// </summary>
		private int i;


		/// <summary>
		/// objwait is the busy overlay. objalreadyexist is shown when email registration replies
		/// -1. objnofbaccount is shown when FB registration or lookup fails.
		/// </summary>
		public GameObject objpanel1,objwait,objalreadyexist,objnofbaccount;


		/// <summary>
		/// debuggerfb clones objprefab under objparent, adding one line of on-screen log text per
		/// call.
		/// </summary>
		public GameObject objprefab,objparent;

		public Image imgname;

		public RectTransform rectdebugger;



		/// <summary>
		/// A stored player id means an account already exists, so only the server check runs.
		/// Otherwise the registration panel is shown.
		/// </summary>
		void Start(){

			if (PlayerPrefs.HasKey ("101fitnessidplayer")) {

				StartCoroutine (checkifpro ());
			} else {

				showshowpanelreg ();
			}
		}

		      

		/// <summary>
		/// Needs 101fitnessidplayer to be set. History is uploaded at most once: only when the
		/// upload flag is absent and slot 0 exists. The flag is set afterwards even if nothing was
		/// sent.
		/// </summary>
		IEnumerator checkifpro()
		{

			objwait.SetActive (true);

			if (!PlayerPrefs.HasKey("101fitnesssavehistorytoserver") && PlayerPrefs.HasKey("101fitness_history_0") ){

				yield return StartCoroutine(iesavehistotoserver());
			}

			PlayerPrefs.SetInt ("101fitnesssavehistorytoserver", 1);

			// The pro flag is cleared first, so it stays off unless this reply grants it.
			PlayerPrefs.DeleteKey ("101profitness");

			string idplayer = PlayerPrefs.GetInt("101fitnessidplayer").ToString();

			Debug.Log ("id : " + idplayer);

			// pass is a random integer from 0 to 1110, because Random.Range with int bounds
			// excludes the upper one. Successive request URLs therefore usually differ.
			string url = "https://backend.example/101fitness/2_2/isprov222.php?idp="+idplayer+"&pass="+UnityEngine.Random.Range(0,1111).ToString();

			WWW www = new WWW(url);

			yield return www;

			// check for errors
			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.Log("error");
				// A network error still enters the main scene, with the pro flag left cleared.
				Application.LoadLevel ("main");
			}
			else{

				// The reply is split on '@'. Field 0 is the pro flag, where '1' means pro. Field 1
				// is either '0' or the server history as '#'-joined entries.
				string[] strs = www.text.Split ("@" [0]); 

				if (strs[0] == "1") {

					PlayerPrefs.SetInt ("101profitness", 1);

				} 



				//save history here


				if (strs[1] != "0") {

					// Local history is replaced by the server's copy. Slots 0 to 399 are cleared,
					// then entry k goes to slot k; for example 'a#b' fills slots 0 and 1.
					deleteallhistory ();

					strs = strs [1].Split ("#" [0]);

					for (i = 0; i < strs.Length; i++) {

						if (!PlayerPrefs.HasKey ("101fitness_history_" + i.ToString ())) {
							PlayerPrefs.SetString ("101fitness_history_" + i.ToString (), strs [i]);
						}
					}

				} else {
					Debug.Log ("Rien a syncroniser");
				}



				Analytics.CustomEvent ("101Fitness_Register_4");
				Application.LoadLevel ("main");	 



			}

		}



	
		/// <summary>
		/// Removes history slots 0 to 399, the same range iesavehistotoserver scans.
		/// </summary>
		void deleteallhistory(){
		
			for (i = 0; i < 400; i++) {



				PlayerPrefs.DeleteKey("101fitness_history_"+i.ToString());
			}
		}





		//save historyonserver

		IEnumerator iesavehistotoserver(){

			

			// Gathers every existing slot from 0 to 399, in slot order, into one '#'-joined
			// string. Missing slot numbers are skipped.
			string toserver = string.Empty;
			bool isfirst = true;
			for (i = 0; i < 400; i++) {
			
				if (PlayerPrefs.HasKey ("101fitness_history_" + i.ToString ())) {

				

					string strentry = PlayerPrefs.GetString ("101fitness_history_" + i.ToString ());
					string[] strparts = strentry.Split ("&" [0]);

					// Each entry starts with an integer before its first '&'. Values above 1000
					// are lowered by 1 and written back before the entry is joined, so '1005&x'
					// becomes '1004&x' while '1000&x' stays.
					int rank = int.Parse (strparts [0]);
					if (rank > 1000) {
						string replace = (rank - 1).ToString () + strentry.Substring (strparts [0].Length);
						PlayerPrefs.SetString ("101fitness_history_" + i.ToString (), replace);
					}


					// isfirst keeps a leading '#' off the joined string.
					if (isfirst) {
						toserver = PlayerPrefs.GetString ("101fitness_history_" + i.ToString ());
					} else {
						toserver = toserver + "#" + PlayerPrefs.GetString ("101fitness_history_" + i.ToString ());
					}

					isfirst = false;



				}
			
				
			}

			yield return new WaitForSeconds (0.01f);





			// Nothing is sent when no slot existed. The result is only logged, so checkifpro
			// continues whether or not the upload worked.
			if (toserver != string.Empty) {
				string idplayer = PlayerPrefs.GetInt ("101fitnessidplayer").ToString ();
				toserver = WWW.EscapeURL (toserver);

				string url = "https://backend.example/101fitness/2_2/savehistory.php?idp=" + idplayer + "&history=" + toserver;


				Debug.Log (url);

				WWW www = new WWW (url);
				yield return www;

				// check for errors
				if (!string.IsNullOrEmpty (www.error)) {

					Debug.Log ("Error");
				} else {

					Debug.Log ("History saved");

				}
			}

			yield return null;

		}











		/// <summary>
		/// FB.Init starts SDK setup. The panel is shown at once without waiting, and OnInitComplete
		/// only writes log lines.
		/// </summary>
		public void showshowpanelreg(){

			debuggerfb ("Start init");

			FB.Init(OnInitComplete, OnHideUnity);
			objpanel1.SetActive (true);



		}







		public void btnemail(){

			objwait.SetActive (true);

			StartCoroutine (goregisteremail ());
		}



		/// <summary>
		/// The password goes as a POST form field; name, email, profile values and language go in
		/// the query string. Floats use the invariant culture, so 72.5 is written with a dot, never
		/// as 72,5.
		/// </summary>
		IEnumerator goregisteremail(){


			string urlname = WWW.EscapeURL(GameObject.Find ("InputFieldregName").GetComponent<InputField> ().text);
			string urlemail = WWW.EscapeURL(GameObject.Find ("InputFieldregEmail").GetComponent<InputField> ().text);
			WWWForm form = new WWWForm ();
			form.AddField ("pass", GameObject.Find ("InputFieldregPass").GetComponent<InputField> ().text);

			PlayerPrefs.SetString ("101fitnessname", GameObject.Find ("InputFieldregName").GetComponent<InputField> ().text);
			PlayerPrefs.SetString ("101fitnessemail", GameObject.Find ("InputFieldregEmail").GetComponent<InputField> ().text);

			string fbid = "0";
			string urlweight = PlayerPrefs.GetFloat("101fitnessweight").ToString(CultureInfo.InvariantCulture);
			string urlheight = PlayerPrefs.GetFloat("101fitnessheight").ToString(CultureInfo.InvariantCulture);
			string urlcoef = PlayerPrefs.GetFloat("101fitnesscoef").ToString(CultureInfo.InvariantCulture);
			string urlage =  PlayerPrefs.GetInt("101fitnessageplayer").ToString();
			string urltargetweight =  PlayerPrefs.GetFloat("101fitnessweighttarget").ToString(CultureInfo.InvariantCulture);


			// Looks up the localization term 'lg' and sends its translated text as the language
			// parameter.
			I2.Loc.LocalizedString _MyLocalizedString = "lg";

			string urllg = (string)_MyLocalizedString;



			string urlplatform ="1";



			string url = "https://backend.example/101fitness/2_2/101registeremailandguest2_2.php?pseudo="+urlname+"&email="+urlemail+"&lg="+urllg+"&platform="+urlplatform + "&coef="+urlcoef +"&weight="+urlweight +"&height="+urlheight +"&age="+urlage +"&weighttarget="+urltargetweight;
		
			WWW www = new WWW(url, form);
			Debug.Log(url);

			yield return www;
			// check for errors
			if (!string.IsNullOrEmpty(www.error))
			{
				objwait.SetActive (false);
			}
			else{
				Debug.Log("Register response / "+www.text);

				// '-1' means the email is taken and shows objalreadyexist. '-2' and network errors
				// only hide the overlay so the user can retry. Any other reply is parsed as the
				// new player id.
				if (www.text == "-1") {

					objalreadyexist.SetActive (true);

					objwait.SetActive (false);


				} else if (www.text == "-2") {


					objwait.SetActive (false);



				} else {



					PlayerPrefs.SetInt ("101fitnessidplayer", int.Parse (www.text));
					Analytics.CustomEvent ("101Fitness_Register_4");
					// Email registration goes straight to main without running checkifpro.
					Application.LoadLevel ("main");	 




				}
			}
		



		}

		/// <summary>
		/// An empty name turns imgname red and focuses the name field instead of registering.
		/// </summary>
		public void registerguest(){

			string nametest = GameObject.Find ("InputFieldregName").GetComponent<InputField> ().text;

			if (nametest == string.Empty) {

				imgname.color = Color.red;
				GameObject.Find ("InputFieldregName").GetComponent<InputField> ().Select ();

			} else {


				StartCoroutine (goguestregister ());
			}




		}



		/// <summary>
		/// Uses the same endpoint as email registration, with email=0 and pass=1 in the query, and
		/// stores '0' as the local email.
		/// </summary>
		IEnumerator goguestregister(){

			objwait.SetActive (true);

			string urlname =WWW.EscapeURL(GameObject.Find ("InputFieldregName").GetComponent<InputField> ().text);


			PlayerPrefs.SetString ("101fitnessname", GameObject.Find ("InputFieldregName").GetComponent<InputField> ().text);
			PlayerPrefs.SetString ("101fitnessemail", "0");

			string urlweight = PlayerPrefs.GetFloat("101fitnessweight").ToString(CultureInfo.InvariantCulture);
			string urlheight = PlayerPrefs.GetFloat("101fitnessheight").ToString(CultureInfo.InvariantCulture);
			string urlcoef = PlayerPrefs.GetFloat("101fitnesscoef").ToString(CultureInfo.InvariantCulture);
			string urlage =  PlayerPrefs.GetInt("101fitnessageplayer").ToString();
			string urltargetweight =  PlayerPrefs.GetFloat("101fitnessweighttarget").ToString(CultureInfo.InvariantCulture);


			I2.Loc.LocalizedString _MyLocalizedString = "lg";

			string urllg = (string)_MyLocalizedString;



			string urlplatform ="1";



			string url = "https://backend.example/101fitness/2_2/101registeremailandguest2_2.php?pseudo="+urlname+"&email=0&pass=1&lg="+urllg+"&platform="+urlplatform + "&coef="+urlcoef +"&weight="+urlweight +"&height="+urlheight +"&age="+urlage +"&weighttarget="+urltargetweight;

			Debug.Log (url);
			WWW www = new WWW(url);

			yield return www;
			// check for errors
			if (!string.IsNullOrEmpty(www.error))
			{
				objwait.SetActive (false);
			}
			else{

				// '-1' and '-2' only hide the overlay; no message panel is shown for a guest.
				if (www.text == "-1") {



					objwait.SetActive (false);
			

				} else if (www.text == "-2") {


					objwait.SetActive (false);



				} else {



					Debug.Log ("Register guest response / " + www.text);

					PlayerPrefs.SetInt ("101fitnessidplayer", int.Parse (www.text));
					Analytics.CustomEvent ("101Fitness_Register_4");
					Application.LoadLevel ("main");	 


				}
			}
		
		}







		public void btnloginfacebook(){

			objwait.SetActive (true);

			// Login mode: goregisterinfofb will look up an existing account by FB id.
			isregisterfb = false;

			debuggerfb ("Start login");

			// It is generally good behavior to split asking for read and publish
			// permissions rather than ask for them all at once.
			//
			// In your own game, consider postponing this call until the moment
			// you actually need it.
			var perms = new List<string>(){"public_profile", "email", "user_friends"};
			FB.LogInWithReadPermissions(perms, HandleResult);


		}


		public void btnregisterfacebook(){



			objwait.SetActive (true);

			// Register mode: the same login request follows, but goregisterinfofb creates a new
			// account.
			isregisterfb= true;

			debuggerfb ("Start login");

			// It is generally good behavior to split asking for read and publish
			// permissions rather than ask for them all at once.
			//
			// In your own game, consider postponing this call until the moment
			// you actually need it.
			var perms = new List<string>(){"public_profile", "email", "user_friends"};
			FB.LogInWithReadPermissions(perms, HandleResult);


		}

		void HandleResult(ILoginResult result) {
			// Add debugging information to understand the user's permissions
			debuggerfb("Reponse FB.IsLoggedIn : "+FB.IsLoggedIn);

			// On success it asks for the current user's id, name and email. Otherwise it hides the
			// overlay.
			if (FB.IsLoggedIn) {

				IsAuthenticated = true;



				FB.API("/me?fields=id,name,email",HttpMethod.GET,GetFacebookInfo);



			} else {
				objwait.SetActive (false);
			}
		}



		private void GetFacebookInfo(IResult  result){

			if (result.Error == null) {
			

				// Email may be missing from the result; an empty string is sent then. id and name
				// are read without a check.
				string email = result.ResultDictionary.ContainsKey("email") ? result.ResultDictionary["email"].ToString() : string.Empty;
				debuggerfb(result.ResultDictionary["id"].ToString());
				debuggerfb(result.ResultDictionary["name"].ToString());
				debuggerfb(email);

				StartCoroutine (goregisterinfofb (result.ResultDictionary["name"].ToString(),email,result.ResultDictionary["id"].ToString()));


			} else {

				debuggerfb(result.Error);
				objwait.SetActive (false);

			}
		}







		/// <summary>
		/// Restores the debug log panel to full scale.
		/// </summary>
		public void enlargedebugger(){

			rectdebugger.localScale = new Vector3 (1, 1, 1);
		}




		private void OnInitComplete()
		{
			debuggerfb("Init complete");
			debuggerfb("IsLoggedIn : " + FB.IsLoggedIn);
			debuggerfb("IsInitialized : " + FB.IsInitialized);
		}

		private void OnHideUnity(bool isGameShown)
		{
			Debug.Log("OnHide Unity : " + isGameShown);
		}



		IEnumerator goregisterinfofb(string tempname,string tempemail,string tempfbid){

			// Name, email and FB id are stored locally before either branch runs, so they remain
			// even if the server call fails.
			PlayerPrefs.SetString ("101fitnessname", tempname);
			PlayerPrefs.SetString ("101fitnessemail", tempemail);
			PlayerPrefs.SetString ("101fitnessfbid", tempfbid);

			if (isregisterfb) {

				string urlname = WWW.EscapeURL (tempname);
				string urlemail = WWW.EscapeURL (tempemail);
				string urlfb = WWW.EscapeURL (tempfbid);
				string urlage = PlayerPrefs.GetInt ("101fitnessageplayer").ToString ();
				string urlweight = PlayerPrefs.GetFloat ("101fitnessweight").ToString (CultureInfo.InvariantCulture);
				string urlheight = PlayerPrefs.GetFloat ("101fitnessheight").ToString (CultureInfo.InvariantCulture);
				string urlcoef = PlayerPrefs.GetFloat ("101fitnesscoef").ToString (CultureInfo.InvariantCulture);
				string urltargetweight = PlayerPrefs.GetFloat ("101fitnessweighttarget").ToString (CultureInfo.InvariantCulture);
				I2.Loc.LocalizedString _MyLocalizedString = "lg";

				string urllg = (string)_MyLocalizedString;

				string urlplatform = "1";

				// The register branch sends the FB id with the local profile values. Any reply
				// without a network error is parsed as the new player id, and then checkifpro
				// runs.
				string url = "https://backend.example/101fitness/2_2/101registerviafb2_2.php?pseudo=" + urlname + "&email=" + urlemail + "&facebook=" + urlfb + "&lg=" + urllg + "&coef=" + urlcoef + "&weight=" + urlweight + "&height=" + urlheight + "&age=" + urlage + "&platform=" + urlplatform+"&weighttarget=" +urltargetweight;

		
				WWW www = new WWW (url);

			
			

				yield return www;
				// check for errors
				if (!string.IsNullOrEmpty (www.error)) {
					Debug.Log ("Login via fb fail");
					objwait.SetActive (false);
					objnofbaccount.SetActive (true);

				} else {

					PlayerPrefs.SetInt ("101fitnessidplayer", int.Parse (www.text));

					StartCoroutine (checkifpro ());


				}


			} else {

				string url = "https://backend.example/101fitness/2_2/101loginviafb2_2.php?idfb=" + tempfbid;

				WWW www = new WWW (url);
				yield return www;
				// check for errors
				if (!string.IsNullOrEmpty (www.error)) {
					Debug.Log ("Login via fb fail");
					objwait.SetActive (false);
					objnofbaccount.SetActive (true);

				} else {

					// '-1' means no account exists for this FB id.
					if (www.text == "-1") {
						Debug.Log ("Login via fb fail");
						objwait.SetActive (false);
						objnofbaccount.SetActive (true);
					} else {

						// The reply is comma-separated: id, coef, weight, height, age, points,
						// saved history, target weight. For example, '42,1.2,80,180,30,150,h,75'
						// stores id 42, weight 80 and target 75.
						string[] strs = www.text.Split ("," [0]); 

						PlayerPrefs.SetInt ("101fitnessidplayer", int.Parse (strs[0]));
						PlayerPrefs.SetFloat ("101fitnesscoef", float.Parse(strs[1], CultureInfo.InvariantCulture));
						PlayerPrefs.SetFloat ("101fitnessweight", float.Parse(strs[2], CultureInfo.InvariantCulture));
						PlayerPrefs.SetFloat ("101fitnessheight", float.Parse(strs[3], CultureInfo.InvariantCulture));
						PlayerPrefs.SetInt ("101fitnessageplayer", int.Parse(strs[4]));
						PlayerPrefs.SetInt ("101fitnesspoints", int.Parse(strs[5]));
						PlayerPrefs.SetString ("101fitnesshistorysave", strs[6]);
						PlayerPrefs.SetFloat ("101fitnessweighttarget", float.Parse (strs [7], CultureInfo.InvariantCulture));


						StartCoroutine (checkifpro ());


					}
				
			
				}
			
			}




		}



		/// <summary>
		/// Adds one text line to the on-screen log at unit scale.
		/// </summary>
		void debuggerfb(string str){

			GameObject objline = Instantiate (objprefab);
			objline.transform.SetParent (objparent.transform);
			objline.GetComponent<RectTransform> ().localScale = new Vector3 (1, 1, 1);
			objline.GetComponent<TMPro.TextMeshProUGUI> ().text = str;
		}


	}
}
