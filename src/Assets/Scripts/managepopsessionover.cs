/*
 * Shows the session summary, then records the session in PlayerPrefs as a history entry, a done
 * mark for today and points. Achievements are read before and after these writes, so a popup
 * appears only for the ones the writes unlocked. savehistory then uploads all stored entries
 * joined by '#'.
 */
using System.Collections;
using System.Globalization;
using UnityEngine;
using TMPro;

public class managepopsessionover : MonoBehaviour {

	public TextMeshProUGUI tmptime;
	public TextMeshProUGUI tmpexos;
	public GameObject prefabunlock;

	private int i;

	public void goshowpanelover(int[] listtime, int[] idsexo, int lengthwarmup, int programnumber, int diffsec, bool isprogram)
	{
		int done = 0;
		for (i = 0; i < listtime.Length; i++)
		{
			if (listtime[i] > 0)
			{
				done++;
			}
		}
		// A diffsec of 125 shows as 02:05; minutes are not capped at 59, so 3725 seconds shows as
		// 62:05.
		tmptime.text = (diffsec / 60).ToString("00") + ":" + (diffsec % 60).ToString("00");
		tmpexos.text = done + " / " + listtime.Length;

		menumanager menu = GameObject.Find("menumanager").GetComponent<menumanager>();
		bool[] before = new bool[30];
		for (i = 0; i < 30; i++)
		{
			// Index i covers group i / 10 and item i % 10, so the 30 flags span groups 0 to 2.
			before[i] = menu.hasachivment(i / 10, i % 10);
		}

		// history, calendar and points
		i = 0;
		while (PlayerPrefs.HasKey("101fitness_history_" + i))
		{
			i++;
		}
		System.DateTime now = System.DateTime.Now;
		PlayerPrefs.SetString("101fitness_history_" + i, programnumber + "&" + now.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) + "&" + diffsec);
		PlayerPrefs.SetInt("101fitnessover" + now.Day + "/" + now.Month + "/" + now.Year, 1);
		// Each session earns ten points plus one per whole minute, so 125 seconds adds 12.
		PlayerPrefs.SetInt("101fitnesspoints", PlayerPrefs.GetInt("101fitnesspoints") + 10 + diffsec / 60);

		for (i = 0; i < 30; i++)
		{
			if (!before[i] && menu.hasachivment(i / 10, i % 10))
			{
				GameObject objunlock = Instantiate(prefabunlock);
				objunlock.GetComponent<manageunlockachivment>().newachievment(i / 10, i % 10 + 1);
			}
		}
		StartCoroutine(savehistory());
	}

	IEnumerator savehistory()
	{
		string toserver = string.Empty;
		// Only indices 0 to 399 are sent.
		for (int n = 0; n < 400; n++)
		{
			if (PlayerPrefs.HasKey("101fitness_history_" + n))
			{
				if (toserver != string.Empty)
				{
					toserver = toserver + "#";
				}
				toserver = toserver + PlayerPrefs.GetString("101fitness_history_" + n);
			}
		}
		string url = "https://backend.example/101fitness/2_2/savehistory.php?idp=" + PlayerPrefs.GetInt("101fitnessidplayer").ToString() + "&history=" + WWW.EscapeURL(toserver);
		WWW www = new WWW(url);
		PlayerPrefs.SetInt("101fitnesssavehistorytoserver", 1);
		yield return www;
	}

	public void goback()
	{
		Application.LoadLevel("main");
	}
}
