/*
 * Runs the main menu: Start shows the first tab, makes a session object when a backup session id
 * is stored, opens the question, rating and offer prompts according to PlayerPrefs keys, and lists
 * past sessions. gosession gates ids behind the pro key and fills a preview panel from the session
 * that the listexo on the object named listsport returns, keeping the id for clickfavorite and
 * startsession. History slots 101fitness_history_0 to _399 hold a session id, a day in dd/MM/yyyy
 * form and seconds, separated by "&", and they feed both the history list and the achievement
 * stats.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using I2.Loc;

public class menumanager : MonoBehaviour {

	public GameObject[] objtabs;

	public GameObject prefabgopro;
	public GameObject prefabclosepaiement;
	public GameObject prefabbigoffer;
	public GameObject prefabrateus;
	public GameObject prefabquestion;
	public GameObject prefabsession;
	public GameObject prefabmyprogram;
	public GameObject prefabcalendar;

	public GameObject objterms;

	public GameObject objexplanation;
	public TextMeshProUGUI tmpexplanation;
	public MediaPlayerCtrl videoexplanation;

	public GameObject objpreview;
	public GameObject prefabpreview;
	public GameObject objparentpreview;
	public TextMeshProUGUI tmppreview;
	public Toggle togglefavorite;

	public GameObject prefabhistory;
	public GameObject objparenthistory;

	private int currenttab;
	private int idpreview;
	private int npreview;
	private int i;

	/// <summary>
	/// Point thresholds for getlevel, which returns one more than the index of the highest
	/// threshold reached: 350 points passes 0, 100 and 300, so it gives level 3, and anything below
	/// 100, negative included, gives level 1.
	/// </summary>
	private int[] levels = new int[5] { 0, 100, 300, 600, 1000 };
	private int[][] achievments = new int[3][] {
		new int[10] { 1, 2, 3, 4, 5, 7, 10, 14, 21, 30 },
		new int[10] { 10, 30, 60, 120, 180, 300, 600, 900, 1200, 1800 },
		new int[10] { 1, 3, 5, 10, 15, 20, 30, 50, 75, 100 } };

	void Start () {
		changetab(0);
		// When a backup session id is stored, a session object is made at once, and loadsession
		// gets -1 in place of an id, together with the stored coefficient.
		if (PlayerPrefs.HasKey("101fitnessbackupsessionid"))
		{
			GameObject objsession = Instantiate(prefabsession);
			objsession.GetComponent<manageexov2>().loadsession(-1, false, PlayerPrefs.GetFloat("101fitnesscoef"));
		}
		// The key holds the translated text of the term, not the term itself, so the question
		// shows again when its wording changes or the language changes.
		LocalizedString question = "question/question";
		if (!PlayerPrefs.HasKey("answerquestion_" + (string)question))
		{
			Instantiate(prefabquestion);
		}
		// Asks for a rating once history slot 0 exists and the stored rated value differs from the
		// stored version; GetFloat gives 0 for a missing key, so with neither key set nothing is
		// shown.
		if (PlayerPrefs.HasKey("101fitness_history_0") && PlayerPrefs.GetFloat("101fitnessrated") != PlayerPrefs.GetFloat("101fitnessversion"))
		{
			Instantiate(prefabrateus);
		}
		if (!PlayerPrefs.HasKey("101profitness"))
		{
			Instantiate(prefabbigoffer);
		}
		showhistory();
	}

	//-------------------------------- tabs and popups
	public void changetab(int val)
	{
		if (val >= 0)
		{
			currenttab = val;
		}
		for (i = 0; i < objtabs.Length; i++)
		{
			objtabs[i].SetActive(i == currenttab);
		}
	}

	public void showgopro()
	{
		Instantiate(prefabgopro);
	}

	public void closepaiement()
	{
		if (!PlayerPrefs.HasKey("101profitness"))
		{
			Instantiate(prefabclosepaiement);
		}
	}

	public void showterms()
	{
		objterms.SetActive(true);
	}

	public void gocalendar()
	{
		Instantiate(prefabcalendar);
	}

	public void gocreate()
	{
		GameObject[] objs = GameObject.FindGameObjectsWithTag("myworkoutpanel");
		foreach (GameObject obj in objs)
		{
			Destroy(obj);
		}
		Instantiate(prefabmyprogram);
	}

	//-------------------------------- explanation
	public void showexplanation(int id)
	{
		listexo.exercice exe = GameObject.Find("listsport").GetComponent<listexo>().listexercices[id];
		objexplanation.SetActive(true);
		tmpexplanation.text = exe.title;
		videoexplanation.Load(exe.video);
		videoexplanation.Play();
	}

	public void closeexplanation()
	{
		videoexplanation.Stop();
		objexplanation.SetActive(false);
		PlayerPrefs.SetInt("endexplanation", 1);
	}

	//-------------------------------- sessions
	public void gosession(int id)
	{
		// Without the pro key, ids below 5, ids 1000 to 1999 and the listed ids open freely, and
		// every other id shows the pro offer instead: 1500 opens, 2100 does not, 5000 opens, 5001
		// does not.
		if (!PlayerPrefs.HasKey("101profitness") && id >= 5 && (id < 1000 || id >= 2000) && id != 5000 && id != 5100 && id != 5200 && id != 5300 && id != 10000 && id != 20000 && id != 30000 && id != 40000)
		{
			showgopro();
			return;
		}
		idpreview = id;
		npreview = 0;
		listexo.sessions sess = GameObject.Find("listsport").GetComponent<listexo>().getsessionbyid(id);
		objpreview.SetActive(true);
		tmppreview.text = sess.title;
		togglefavorite.isOn = System.Array.IndexOf(PlayerPrefs.GetString("101fitness_favorite").Split(","[0]), id.ToString()) >= 0;
		for (i = objparentpreview.transform.childCount - 1; i >= 0; i--)
		{
			Destroy(objparentpreview.transform.GetChild(i).gameObject);
		}
		string[] strexos = sess.listexo.Split(","[0]);
		int igame = 3;
		int ibreak = 30;
		if (id >= 40000 && id < 50000)
		{
			igame = 2;
			ibreak = 15;
		}
		addpreview(sess.listecho.Split(","[0]), 0, false);
		for (int n = 0; n < igame * strexos.Length; n++)
		{
			// Ids 40000 to 49999 run two rounds with 15 s breaks, and all others run three rounds
			// with 30 s breaks. A 30 s break goes before each new round; a 15 s break goes before
			// each of entries 1 to 7. With 4 exercises that gives breaks before entries 4 and 8 in
			// the first case, and one break between every pair of the 8 entries in the second.
			if (n > 0 && ((ibreak == 15 && n < 8) || (ibreak == 30 && n % strexos.Length == 0)))
			{
				LocalizedString strbreak = "short/break";
				addentry(strbreak, ibreak + " sec", 3, 0);
			}
			addpreview(new string[1] { strexos[n % strexos.Length] }, 1, true);
		}
		addpreview(sess.liststrech.Split(","[0]), 2, false);
	}

	// the favorites: the ids of the sessions, comma-separated
	public void clickfavorite(bool on)
	{
		// An absent or empty pref splits into one empty string, which is removed here; the current
		// id is removed and then added back only when on, so it is stored at most once, and an
		// empty list deletes the key.
		List<string> ids = new List<string>(PlayerPrefs.GetString("101fitness_favorite").Split(","[0]));
		ids.Remove(string.Empty);
		ids.Remove(idpreview.ToString());
		if (on)
		{
			ids.Add(idpreview.ToString());
		}
		if (ids.Count == 0)
		{
			PlayerPrefs.DeleteKey("101fitness_favorite");
		}
		else
		{
			PlayerPrefs.SetString("101fitness_favorite", string.Join(",", ids.ToArray()));
		}
	}

	void addpreview(string[] ids, int img, bool iscoef)
	{
		foreach (string str in ids)
		{
			int idexo = int.Parse(str);
			listexo.exercice exe = GameObject.Find("listsport").GetComponent<listexo>().listexercices[idexo];
			int time = exe.times;
			// Ids 40000 to 49999 always show 20 s. Otherwise main exercises get their time times
			// the coefficient, truncated, so 25 s with 1.3 gives 32; a missing coefficient reads
			// as 0 and gives 0 s.
			if (idpreview >= 40000 && idpreview < 50000)
			{
				time = 20;
			}
			else if (iscoef)
			{
				time = (int)(PlayerPrefs.GetFloat("101fitnesscoef") * time);
			}
			addentry(exe.title, time + " sec", img, idexo);
		}
	}

	void addentry(string title, string time, int img, int idexo)
	{
		GameObject objentry = Instantiate(prefabpreview);
		objentry.transform.SetParent(objparentpreview.transform);
		objentry.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
		npreview++;
		objentry.GetComponent<entryliststartsession>().createentrystartsession(title, time, img, idexo, npreview % 2 == 1, false);
	}

	public void startsession()
	{
		objpreview.SetActive(false);
		GameObject objsession = Instantiate(prefabsession);
		objsession.GetComponent<manageexov2>().loadsession(idpreview, idpreview >= 10000, PlayerPrefs.GetFloat("101fitnesscoef"));
	}

	public void gosessioncreated(int id)
	{
		GameObject.Find("listsport").GetComponent<listexo>().refreshmyworkout();
		// A created workout is previewed under its id plus 1000, a range that the pro gate leaves
		// open: id 3 becomes 1003.
		gosession(id + 1000);
	}

	//-------------------------------- levels and achievements
	public int getlevel(int points)
	{
		int level = 1;
		for (i = 0; i < levels.Length; i++)
		{
			if (points >= levels[i])
			{
				level = i + 1;
			}
		}
		return level;
	}

	// longest run of days in a row, minutes of workout, sessions over
	int[] gethistorystats()
	{
		int sessions = 0;
		int seconds = 0;
		int best = 0;
		int run = 0;
		List<System.DateTime> days = new List<System.DateTime>();
		// Only slots 0 to 399 are read; an entry is skipped if it has fewer than three fields, a
		// non-numeric seconds field or a day not in dd/MM/yyyy form.
		for (int n = 0; n < 400; n++)
		{
			if (PlayerPrefs.HasKey("101fitness_history_" + n))
			{
				string[] str = PlayerPrefs.GetString("101fitness_history_" + n).Split("&"[0]);
				System.DateTime day;
				int sec;
				if (str.Length < 3 || !int.TryParse(str[2], out sec) || !System.DateTime.TryParseExact(str[1], "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out day))
				{
					continue;
				}
				sessions++;
				seconds += sec;
				if (!days.Contains(day))
				{
					days.Add(day);
				}
			}
		}
		days.Sort();
		// Counts consecutive days on the sorted, de-duplicated list: days 1, 2, 3 and 5 of a month
		// give runs of 1, 2, 3 and 1, so best is 3; no valid history gives 0.
		for (int n = 0; n < days.Count; n++)
		{
			if (n > 0 && days[n - 1].AddDays(1) == days[n])
			{
				run++;
			}
			else
			{
				run = 1;
			}
			if (run > best)
			{
				best = run;
			}
		}
		return new int[3] { best, seconds / 60, sessions };
	}

	public bool hasachivment(int cat, int val)
	{
		return gethistorystats()[cat] >= achievments[cat][val];
	}

	public string getachievmentinfo()
	{
		int[] stats = gethistorystats();
		int nbr = 0;
		// Entry i tests stat i / 10 against threshold i % 10, so i = 13 checks minutes against
		// 120.
		for (i = 0; i < 30; i++)
		{
			if (stats[i / 10] >= achievments[i / 10][i % 10])
			{
				nbr++;
			}
		}
		return nbr + " / 30";
	}

	//-------------------------------- history
	void showhistory()
	{
		listexo lst = GameObject.Find("listsport").GetComponent<listexo>();
		for (i = 0; i < 400; i++)
		{
			if (PlayerPrefs.HasKey("101fitness_history_" + i))
			{
				string[] str = PlayerPrefs.GetString("101fitness_history_" + i).Split("&"[0]);
				int idsession;
				int sec;
				if (str.Length < 3 || !int.TryParse(str[0], out idsession) || !int.TryParse(str[2], out sec))
				{
					continue;
				}
				listexo.sessions sess = null;
				// Only ids from 0 to 1999, 5000 to 5399 or 10000 upwards are looked up; any other
				// id, or a lookup that gives null, shows the raw id text as the title.
				if (idsession >= 0 && (idsession < 2000 || (idsession >= 5000 && idsession < 5400) || idsession >= 10000))
				{
					sess = lst.getsessionbyid(idsession);
				}
				GameObject objentry = Instantiate(prefabhistory);
				objentry.transform.SetParent(objparenthistory.transform);
				objentry.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
				// Seconds are shown as m:ss, so 125 gives 2:05.
				objentry.GetComponent<entryprogramdone>().setupentryprogramdone(sess == null ? str[0] : sess.title, str[1], (sec / 60) + ":" + (sec % 60).ToString("00"));
			}
		}
	}

	//-------------------------------- server
	public void sendeventactivecampaign(string ev)
	{
		string url = "https://backend.example/101fitness/2_2/activecampaign.php?email=" + WWW.EscapeURL(PlayerPrefs.GetString("101fitnessemail")) + "&event=" + WWW.EscapeURL(ev);
		WWW www = new WWW(url);
	}
}
