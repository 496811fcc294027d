/*
 * Runs the email login form. The login button is enabled only once both inputs are long enough,
 * and a successful login copies the account profile from the reply into PlayerPrefs, then loads
 * the login scene. A two-toggle carousel is re-centred after a short wait on start, and again
 * whenever goback returns to the first page.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Globalization;

public class managelogin : MonoBehaviour
{



	public GameObject objme,objerror,objcaroussel;

	public InputField inputmail,inputpass;

	public Button btnlogin;

	public Toggle tog1,tog2;


	void Start(){
	


		StartCoroutine (waitandtcenter ());
	}

	/// <summary>
	/// Centring runs after a 0.01 s wait rather than directly in Start.
	/// </summary>
	IEnumerator waitandtcenter(){
	

		yield return new WaitForSeconds(0.01f);
		objcaroussel.GetComponent<AsPerSpec.CarouselToggler>().CenterOnToggled();

	}



	public void goback(){


		// On the first page the whole object closes. Otherwise it switches back to the first
		// toggle and re-centres.
		if (tog1.isOn) {
		
			objme.SetActive (false);
		} else {
		
			tog1.isOn = true;
			tog2.isOn = false;
			objcaroussel.GetComponent<AsPerSpec.CarouselToggler>().CenterOnToggled();


		}
	}


	public void changevalues(){

		string inputpassword = inputpass.text;
		string inputemail = inputmail.text;


		if ((inputemail.Length > 5) && (inputpassword.Length > 2)) {

			btnlogin.interactable = true;

		} else {

			btnlogin.interactable = false;
		}



		objerror.SetActive (false);
	}


	public void gologin(){

		string inputpassword = inputpass.text;
		string inputemail = inputmail.text;

		StartCoroutine (login (inputemail,inputpassword));


	}



	IEnumerator login(string urlemail,string urlpass){

		btnlogin.interactable = false;

		WWWForm form = new WWWForm ();
		form.AddField ("pass", urlpass);
		urlemail= WWW.EscapeURL(urlemail);


		string url = "https://backend.example/101fitness/2_2/101fitnesslogin2_3.php?email="+urlemail;

		Debug.Log (url);

		WWW www = new WWW(url, form);

		yield return www;
		// check for errors
		if (!string.IsNullOrEmpty(www.error))
		{
			error ();

		}
		else{

			Debug.Log (www.text);



			// '0' means wrong credentials and shows objerror.
			if (www.text == "0") {


				//Wrong
				objerror.SetActive (true);

			} else {

				Debug.Log (www.text);

				// The reply is '&'-separated: id, pro flag, name, coef, weight, height, age,
				// points, target weight, then history from index 9. History may itself contain
				// '&', so parts 9 onward are joined back; '…&h1&h2' stores 'h1&h2'.
				string[] strs = www.text.Split ("&" [0]); 

				Debug.Log ("Account retrouve id : " + strs [0]);
				PlayerPrefs.SetInt ("101fitnessidplayer", int.Parse (strs [0]));
				PlayerPrefs.SetString ("101fitnessname", strs [2]);


				if (strs [1] == "1") {
					
					PlayerPrefs.SetInt ("101profitness", 1);
				}


				float coef = float.Parse(strs [3], CultureInfo.InvariantCulture);

				// Weight and height must be whole numbers here, though they are stored as floats.
				int weight =int.Parse (strs [4]);
				int height = int.Parse (strs [5]);
				int age =int.Parse(strs [6]);
				int points =int.Parse(strs [7]);



				PlayerPrefs.SetFloat ("101fitnesscoef", coef);
				PlayerPrefs.SetFloat ("101fitnessweight", weight);
				PlayerPrefs.SetFloat ("101fitnessheight", height);
				PlayerPrefs.SetInt ("101fitnessageplayer", age);
				PlayerPrefs.SetInt ("101fitnesspoints", points);
				PlayerPrefs.SetFloat ("101fitnessweighttarget", float.Parse(strs [8], CultureInfo.InvariantCulture));



				if (strs [9] != "0") {

					string historyforPlayer = strs [9];

					for (int i = 10; i < strs.Length; i++) {
						historyforPlayer = historyforPlayer + "&" + strs [i];

					}
					PlayerPrefs.SetString ("101fitnesshistorysave", historyforPlayer);
				}
			

				Application.LoadLevel ("login");


			}



		}

		// Re-enabled after both network errors and wrong-credential replies.
		btnlogin.interactable = true;


	}



	void error(){

		Debug.Log ("Connexion problem");
	}

}
