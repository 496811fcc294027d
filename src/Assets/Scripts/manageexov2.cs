/*
 * Runs one workout session screen: it builds a scrolling list of entry cards (warm-up, then the
 * session's exercises repeated, with break cards, then stretching), downloads and caches each
 * entry's image and short video, and drives a looping video player, a timer, background music and
 * a progress bar. loadsession must run first, because it fills the shared arrays (idsexo, objexos,
 * iBreaks, objsbarprogress) that activenext, exoover and the load and video coroutines index into.
 * Entry cards call back into activenext, exoover and loadandplayvideo as the user moves through
 * the list. The session id, elapsed time and per-entry keys are mirrored in PlayerPrefs, so that
 * loadsession(-1, ...) can rebuild an interrupted session; gameover and quitsession clear them.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class manageexov2 : MonoBehaviour {
	/// <summary>
	/// objsbarprogress holds one progress-bar segment per exercise slot (warm-up and stretching
	/// excluded); objexos holds every card, indexed like idsexo.
	/// </summary>
	GameObject[] objsbarprogress,objexos;
	public GameObject objme,objprefabbar,objparentbar,objparenttuto,objpause,objquitsession;
	public GameObject prefabpos,parentposition,objcarousel,objgameover,objpanelover;
	public GameObject prefabbreak;
	public GameObject objloopon,objpausemusic;
	/// <summary>
	/// Break card for each entry of iBreaks, same index; a slot can become null once its object is
	/// destroyed.
	/// </summary>
	[SerializeField] GameObject[] objsBreak;
	public GameObject objwarmup,objstretching;
	public GameObject objbtnpause;

	public TextMeshProUGUI tmptimer,tmptimerpause,tmpsessiontitle;
	public Image imgsoundstate,imgbanner,imgpourcentage;
	public Image imgplaypause;

	public AudioSource audio;
	public AudioClip[] musiclist;
	public AudioClip musicwarmup;

	/// <summary>
	/// After loadsession, idsexo lists exercise ids in display order: warm-up ids, then the
	/// exercise slots, then stretching ids.
	/// </summary>
	int[] itimes,idsexo;
	/// <summary>
	/// idactif is the card whose video screen is shown; lengthexo counts exercise slots only;
	/// lastfound is the highest card index with a saved key when resuming; diffsec is the elapsed
	/// session time in seconds.
	/// </summary>
	int i,idactif,trackersession,programnumber,step,lengthstrech,lengthwarmup,lengthexo,diffsec,musicprogress,lastfound;
	int[] iBreaks;
	bool isprogram,ispause,sound,started,isbackupedup;
	/// <summary>
	/// audiowamuted remembers the mute state across pause and quit dialogs, and the mute button
	/// flips it too.
	/// </summary>
	public bool audiowamuted,audiopaused;
	float timestart;

	public MediaPlayerCtrl m_srcVideo;
	public TextMeshProUGUI tmpload;
	public GameObject objblock;

	/// <summary>
	/// True once the card at that index shows its cached image, so checknextisloaded does not
	/// reload it.
	/// </summary>
	bool[] bimgloaded;
	public RectTransform rectscrollview,rectbanner;

	/// <summary>
	/// The sound flag is set to the inverse of the saved preference and then flipped by clicksound,
	/// so a stored 1 ends with sound on and the icon and mute state in sync.
	/// </summary>
	void Start () 
	{
		m_srcVideo.OnEnd += OnEnd;
		m_srcVideo.OnVideoFirstFrameReady += OnFirstFrameReady;
		// Random start index into the playlist; nextmusic increments before playing, so the first
		// track is the one after this.
		musicprogress = Random.Range(0,musiclist.Length);
		audio.clip = musicwarmup;
		sound = PlayerPrefs.GetInt("101fitnesssound") != 1;
		clicksound();
		started = false;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	void Update () 
	{
		if (started)
		{
			// Time.time stops advancing while Time.timeScale is 0, so the pause and quit dialogs
			// also freeze this timer.
			diffsec = (int)(Time.time-timestart);
			// Builds an mm:ss string one digit at a time; e.g. diffsec 754 gives 1, 2 (154/60), 3
			// (34/10), 4, shown as "12:34". Past 5999 s the first digit grows to two digits.
			int durmin = diffsec / 600;
			int durminmoins = (diffsec%600) / 60;
			int dursec = (diffsec%60) / 10;
			int dursecmoins = (diffsec%10) ;
			tmptimer.text = durmin + "" +durminmoins + ":" + dursec + "" + dursecmoins;
			// Writes the elapsed seconds every frame so a restored session can continue the clock
			// from it.
			savesession();
		}

		// When a track ends on its own during a running, unpaused session, the next one starts;
		// clickplaypause sets audiopaused so a user pause does not trigger this.
		if (audio.isPlaying==false && started && audiopaused==false)
		{
			nextmusic(false);
		}
	}

	//-------------------------------- Launch session
	public void loadsession(int val,bool isprogram2,float fcoef)
	{
		// val -1 means resume the backed-up session: id, program flag and tracker session id are
		// read back from PlayerPrefs instead of coming from the caller.
		resizescreen();
		isbackupedup = false;
		if (val==-1)
		{
			isbackupedup = true;
			val = PlayerPrefs.GetInt("101fitnessbackupsessionid");
			trackersession = PlayerPrefs.GetInt("101fitnessbackuptrackersession");
			if (PlayerPrefs.GetInt("101fitnessbackupsessionisprogram")==1) {
				isprogram2 = true;
			}
			else {
				isprogram2 = false;	
			}
		}
		else
		{
			PlayerPrefs.SetFloat("101fitnesscoef",fcoef);
			StartCoroutine(trackerstart(val));

			// A new session discards any earlier backup before the new id is stored below.
			deletekeybackup();
		}
		PlayerPrefs.DeleteKey("endexplanation");

		this.isprogram = isprogram2;
		programnumber = val;
		PlayerPrefs.SetInt("101fitnessbackupsessionid",val);
		if (isprogram2) {
			PlayerPrefs.SetInt("101fitnessbackupsessionisprogram",1);
		}
		else {
			PlayerPrefs.SetInt("101fitnessbackupsessionisprogram",0);
		}


		listexo.sessions slct = GameObject.Find("listsport").GetComponent<listexo>().getsessionbyid(val);
		imgbanner.sprite = Resources.Load<Sprite>("sessionsimg/" + slct.img);
		tmpsessiontitle.text = slct.title;

		// The session strings are comma-separated ids; addstrech appends three random stretching
		// ids before splitting.
		string[] posexo = slct.listexo.Split(","[0]);
		string liststrech = addstrech(slct.liststrech);
		string[] posstrech = liststrech.Split(","[0]);
		string[] poswarmup = slct.listecho.Split(","[0]);


		bool ischallenge = false;
		// Ids 40000–49999 are treated as challenges: the exercise list runs twice instead of three
		// times, with shorter breaks placed differently.
		if (slct.id>=40000 && slct.id<50000)
		{ ischallenge = true; }

		int igame = 3;
		if (ischallenge==true) {
			igame = 2;
		}
		// Each exercise id appears igame times in a row of rounds; e.g. 4 ids and igame 3 give 12
		// slots, slot 5 using posexo[5 % 4] = posexo[1].
		int ilengthsession = igame * posexo.Length;

		Vector3 vecscale = new Vector3(1f,1f,1f);
		lengthexo = ilengthsession;
		idsexo = new int[ilengthsession];
		itimes = new int[ilengthsession];
		objsbarprogress = new GameObject[ilengthsession];
		for (i=0; i<ilengthsession; i++) 
		{
			idsexo[i] = int.Parse(posexo[i % posexo.Length]);
			objsbarprogress[i] = Instantiate(objprefabbar);
			objsbarprogress[i].transform.SetParent(objparentbar.transform);
			objsbarprogress[i].GetComponent<RectTransform>().localScale = vecscale;
		}

		lengthwarmup = poswarmup.Length;
		lengthstrech = posstrech.Length;
		// Final layout is warm-up, exercise slots, stretching; e.g. 3 warm-up, 12 slots and 3
		// stretches give 18 cards, slots at indices 3–14.
		int[] idsexo2 = new int[ilengthsession + lengthwarmup + lengthstrech];
		int lengthsession2 = idsexo2.Length;
		for (i=0; i<lengthwarmup; i++) {
			idsexo2[i] = int.Parse(poswarmup[i]);
		}
		for (i=lengthwarmup; i<lengthwarmup+ilengthsession; i++) {
			idsexo2[i] = idsexo[i-lengthwarmup];
		}
		for (i=lengthwarmup+ilengthsession; i<lengthsession2; i++) {
			idsexo2[i] = int.Parse(posstrech[i-lengthwarmup-ilengthsession]);
		}
		ilengthsession = lengthsession2;
		idsexo = idsexo2;
	
		objexos = new GameObject[ilengthsession];
		bimgloaded = new bool[ilengthsession];

		if (ischallenge) 
		{
			// Challenge mode puts seven breaks at card indices lengthwarmup+1 through
			// lengthwarmup+7, one after each of the first seven exercise slots.
			iBreaks = new int[7];
			for (i=0;i<iBreaks.Length;i++) {
				iBreaks[i] = lengthwarmup + 1 + i ;
			}
		} else {
			// Otherwise one break between rounds: with 3 warm-ups, 12 slots and igame 3, iBreaks
			// is {3+4, 3+8} = {7, 11}. Integer division drops leftover slots when lengthexo is not
			// a multiple of igame.
			iBreaks = new int[igame - 1];
			for (i=0;i<iBreaks.Length;i++) {
				iBreaks[i] = lengthwarmup + (i+1)*(lengthexo / igame) ;
			}
		}
		objsBreak = new GameObject[iBreaks.Length];
		
		for (i=0;i<idsexo.Length;i++) 
		{
			bimgloaded[i] = false;
			// A break card is parented before the card whose index matches, so it sits just ahead
			// of that entry in the list.
			for (int j=0;j<iBreaks.Length;j++) {
				if (iBreaks[j]==i) {
					objsBreak[j] = Instantiate(prefabbreak);
					objsBreak[j].transform.SetParent(parentposition.transform);
					objsBreak[j].GetComponent<RectTransform>().localScale = vecscale;
					objsBreak[j].GetComponent<managebreakv2>().manager = this;
					if (ischallenge==true) {
						objsBreak[j].GetComponent<managebreakv2>().duration = 15;
					}
					else {
						objsBreak[j].GetComponent<managebreakv2>().duration = 30;
					}
					objsBreak[j].GetComponent<managebreakv2>().tmptime.text = "" + objsBreak[j].GetComponent<managebreakv2>().duration + "";
				}
			}

			objexos[i] = Instantiate(prefabpos);
			objexos[i].transform.SetParent(parentposition.transform);
			objexos[i].GetComponent<RectTransform>().localScale = vecscale;
			// The fourth argument marks warm-up and stretching cards, which lie outside the
			// exercise range.
			objexos[i].GetComponent<manageexoentryv2>().setupposition(i,idsexo[i],this,i<lengthwarmup || i>=lengthwarmup+lengthexo,ischallenge);
		}

		StartCoroutine(waitandreplacecontent());
		objparentbar.SetActive(false);
		objbtnpause.SetActive(false);
		objwarmup.SetActive(true);
		objstretching.SetActive(false);

		// On resume, breaks at or before the last saved card are hidden, and the header panels are
		// switched to match the part (exercises or stretching) that card lies in.
		if (isbackupedup)
		{
			for (i=0;i<objexos.Length;i++) {
				if (PlayerPrefs.HasKey("101fitnesssavetimeid"+i))
				{
					lastfound = i;
				}
			}
			for (int j=0;j<iBreaks.Length;j++) {
				if (lastfound>=iBreaks[j]) {
					objsBreak[j].SetActive(false);
				}
			}
			if (lastfound>=lengthwarmup)
			{
				objparentbar.SetActive(true);
				objbtnpause.SetActive(true);
				objwarmup.SetActive(false);
				objstretching.SetActive(false);
			}
			if (lastfound >= lengthwarmup+lengthexo) 
			{
				objparentbar.SetActive(false);
				objbtnpause.SetActive(false);
				objwarmup.SetActive(false);
				objstretching.SetActive(true);
			}
		}

		// Loading runs in the background; loading() unblocks the screen and starts or resumes the
		// session after its first few cards.
		StartCoroutine(loading(idsexo));

	}

	IEnumerator waitandreplacecontent()
	{
		// Waits briefly before reading rectbanner's height, then shifts the list so its vertical
		// offset depends on half the banner height.
		yield return new WaitForSeconds(0.1f);
		Vector3 v3pos;
		v3pos = parentposition.GetComponent<RectTransform>().anchoredPosition;
		float bannersizey = rectbanner.sizeDelta.y;
		v3pos.y = -2389f + (bannersizey/2);
		parentposition.GetComponent<RectTransform>().anchoredPosition = v3pos;
	}


	//------------------------------------ Active next
	public void activenext(int val)
	{
		// The first call starts the session clock; on resume it is set back by the saved seconds
		// so the timer continues. audiopaused is set true first so clickplaypause flips it to
		// false and starts the music.
		if (started==false)
		{
			started = true;
			audiopaused = true;
			clickplaypause();
			if (isbackupedup == true) {
				timestart = Time.time - PlayerPrefs.GetInt("101fitnessbackupsessiontime");
			}
			else {
				timestart = Time.time;
			}
			PlayerPrefs.SetInt("101fitnesssavetimeid0",1);
			PlayerPrefs.Save();
		}

		//desactiv previous
		if (val==lengthwarmup) 
		{
			startsession();
		}
		if (val>lengthwarmup && val<objexos.Length-lengthstrech) 
		{
			// Bar segment k belongs to card lengthwarmup+k+1 here; e.g. with 3 warm-ups, finishing
			// card 5 marks segment 1 over and, after the increment, segment 2 in progress.
			objsbarprogress[val-lengthwarmup-1].GetComponent<Animator>().SetTrigger("over");
			
		}
		if (val==objexos.Length-lengthstrech)
		{
			startstreching();
		}
		//active next
		val++;
		if (val>lengthwarmup && val<=objexos.Length-lengthstrech) 
		{
			objsbarprogress[val-lengthwarmup-1].GetComponent<Animator>().SetTrigger("inprogress");
			
		}
		// The following card is prepared, its media re-checked, and the tracker told the new
		// index; past the last card, the end banner is added instead.
		if (val<objexos.Length) 
		{
			objexos[val].GetComponent<manageexoentryv2>().preparenext(false);
			StartCoroutine(checknextisloaded(val));
			StartCoroutine(trackermaj(val));

		}
		else 
		{
			instantiegameover();

		}
	}

	/// <summary>
	/// Adds the end-of-workout banner at the bottom of the list, showing the session image; the
	/// banner gets objme as its manager object.
	/// </summary>
	void instantiegameover()
	{
		GameObject obj;
		obj = Instantiate(objgameover);
		obj.transform.SetParent(parentposition.transform);
		obj.GetComponent<RectTransform>().localScale = new Vector3(1f,1f,1f);
		obj.GetComponent<Image>().sprite = imgbanner.sprite;
		obj.GetComponent<managerbannerworkoutover>().objmanage = objme;
	}

	public void gameover(){

		// Lets the device sleep again, which Start disabled for the session.
		Screen.sleepTimeout = SleepTimeout.SystemSetting;

		Debug.Log("GAME OVER");
		audio.mute = true;
		forcestop();
		StartCoroutine(trackerover());
		deletekeybackup();
		objpanelover.SetActive(true);

		// Collects the timetot of each exercise card, skipping warm-up and stretching; listtime[k]
		// comes from card lengthwarmup+k.
		int[] listtime = new int[lengthexo];
		i=0;
		while (i<lengthexo) {
			listtime[i] = (int)objexos[i+lengthwarmup].GetComponent<manageexoentryv2>().timetot;
			i++;
		}
		objpanelover.GetComponent<managepopsessionover>().goshowpanelover(listtime,idsexo,lengthwarmup,programnumber,diffsec,isprogram);

		started = false;
	}
//---------------------Functions
	public void exoover(int val)
	{
		Debug.Log("EXO OVER");

		// Turns off the finished card's toggle, then turns on the next one, or the break card
		// placed before it if that break still exists, and recenters the carousel.
		if (objexos[val].GetComponent<Toggle>()!=null) 
		{
			objexos[val].GetComponent<Toggle>().isOn = false;
		}

		val++;
		if (objexos.Length>val)
		{
			if (objexos[val].GetComponent<Toggle>()!=null) 
			{
				bool thereisbreak = false;
				for (int j=0;j<iBreaks.Length;j++) {
					if (val==iBreaks[j] && objsBreak[j]!=null) {
						objsBreak[j].GetComponent<Toggle>().isOn = true;
						thereisbreak = true;
					}
				}
				if (thereisbreak==false) {
					objexos[val].GetComponent<Toggle>().isOn = true;
				}

			}
		}

		objcarousel.GetComponent<AsPerSpec.CarouselToggler>().CenterOnToggled();

	}

	void startstreching () 
	{
		// At stretching, every card before it loses its toggle, so the carousel only steps through
		// the stretching cards.
		for (int k=0; k<(objexos.Length-lengthstrech); k++) {
			objexos[k].GetComponent<manageexoentryv2>().deletetoggle();
		}
		objparentbar.SetActive(false);
		objbtnpause.SetActive(false);
		objstretching.SetActive(true);
		audio.clip = musicwarmup;
		audio.Play();
	}

	void startsession()
	{
		desactivatewarmup();
		objparentbar.SetActive(true);
		objbtnpause.SetActive(true);
		objwarmup.SetActive(false);
		nextmusic(false);
	}

	void desactivatewarmup()
	{
		for (int k=0;k<lengthwarmup;k++) {
			objexos[k].GetComponent<manageexoentryv2>().deletetoggle();
		}
	}

	public void skipwarmup () 
	{
		// Unsets every toggle and selects the first exercise card, then snaps the carousel after a
		// short wait so the layout has updated.
		startsession();
		for (int k=0;k<objexos.Length;k++) {
			objexos[k].GetComponent<Toggle>().isOn = false;
		}
		objexos[lengthwarmup].GetComponent<Toggle>().isOn = true;
		StartCoroutine(waitandsnap());
	}

	public void gowaitandsnap()
	{
		StartCoroutine(waitandsnap());
	}

	IEnumerator waitandsnap()
	{
		yield return new WaitForSeconds(0.1f);
		objcarousel.GetComponent<AsPerSpec.CarouselToggler>().SnapToClosest();
	}

	public void skipstretching()
	{
		Debug.Log("Click skip strecthuing");
		gameover();
	}

	public void askquit() {
		objquitsession.SetActive(true);
		// A timeScale of 0 freezes the timer and any WaitForSeconds coroutines until dontquit or
		// quitsession restores it to 1.
		Time.timeScale = 0f;
		// The current mute state is saved so that closing the dialog restores it instead of
		// unmuting.
		audiowamuted = audio.mute;
		audio.mute = true;
		m_srcVideo.Stop();
		objexos[idactif].GetComponent<manageexoentryv2>().objscreen.SetActive(false);

	}
	public void dontquit() {
		objquitsession.SetActive(false);
		Time.timeScale = 1f;
		audio.mute = audiowamuted;
		m_srcVideo.Play();
		objexos[idactif].GetComponent<manageexoentryv2>().objscreen.SetActive(true);
	}
	public void quitsession () {
		// timeScale is reset before the scene change, or the next scene would start frozen.
		Time.timeScale = 1f;
		deletekeybackup();
		Application.LoadLevel("main");
	}

	//-------------------------------- PAUSE
	public void startpause()
	{
		objpause.SetActive(true);
		// Shows the frozen elapsed time in the pause panel, with the same digit layout as Update.
		int durmin = diffsec / 600;
		int durminmoins = (diffsec%600) / 60;
		int dursec = (diffsec%60) / 10;
		int dursecmoins = (diffsec%10) ;
		tmptimerpause.text = durmin + "" +durminmoins + ":" + dursec + "" + dursecmoins;

		m_srcVideo.Stop();
		objexos[idactif].GetComponent<manageexoentryv2>().objscreen.SetActive(false);
		Time.timeScale = 0f;
		audiowamuted = audio.mute;
		audio.mute = true;

	}

	public void unpause()
	{
		objpause.SetActive(false);
		Time.timeScale = 1f;
		audio.mute = audiowamuted;
		m_srcVideo.Play();
		objexos[idactif].GetComponent<manageexoentryv2>().objscreen.SetActive(true);
	}
//---------------------------------- TRACKER
	IEnumerator trackerstart(int val)
	{
		string tempidp = PlayerPrefs.GetInt("101fitnessidplayer").ToString();
		string url = "https://tracker.example/sessions/startsession.php?idp=" + tempidp + "&ids=" + val;
		WWW www = new WWW(url);
		yield return www;
		// On a failed request trackersession keeps its earlier value; 0 later makes trackermaj and
		// trackerover skip the network call.
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log(www.error);
		}
		else
		{
			trackersession = int.Parse(www.text);
			Debug.Log("Tracker session : " + www.text);
		}
		// Stored so a resumed session keeps reporting to the same tracker session.
		PlayerPrefs.SetInt("101fitnessbackuptrackersession",trackersession);
	}

	IEnumerator trackermaj(int val)
	{
		// With no tracker session id these only wait briefly, so callers can start them
		// unconditionally.
		if (trackersession == 0) { yield return new WaitForSeconds(0.1f);}
		else {
			string url = "https://tracker.example/sessions/majsession.php?ids=" + trackersession + "&val=" + val;
			WWW www = new WWW(url);
			yield return www;
		}
	}

	IEnumerator trackerover()
	{
		if (trackersession == 0) { yield return new WaitForSeconds(0.1f);}
		else {
			string url = "https://tracker.example/sessions/sessionover.php?ids=" + trackersession;
			WWW www = new WWW(url);
			yield return www;
		}
	}

	void savesession()
	{
		PlayerPrefs.SetInt("101fitnessbackupsessiontime",diffsec);
	}

	void deletekeybackup()
	{
		PlayerPrefs.DeleteKey("101fitnessbackupsessionid");
		PlayerPrefs.DeleteKey("101fitnessbackupsessionisprogram");
		PlayerPrefs.DeleteKey("101fitnessbackupsessiontime");
		PlayerPrefs.DeleteKey("101fitnessbackuptrackersession");
		// Clears the per-card keys for indices 0–99 that resume uses to find the last reached
		// card.
		for (i=0;i<100;i++) {
			PlayerPrefs.DeleteKey("101fitnesssavetimeid"+i);
		}
		PlayerPrefs.DeleteKey("101fitnesssavetimeid0");
	}
//------------------------------------- MUSIC
	public void nextmusic(bool ischange)
	{
		// The active progress bar means the exercise part is running, which uses the playlist,
		// cycling back to 0 after the last track; warm-up and stretching use the single warm-up
		// clip.
		if (objparentbar.activeInHierarchy==true)
		{
			musicprogress++;
			if (musicprogress>=musiclist.Length) {
				musicprogress = 0;
			}
			audio.clip = musiclist[musicprogress];
		}
		else {
			audio.clip = musicwarmup;
		}
		audio.Play();
		imgplaypause.sprite = Resources.Load<Sprite>("musicplayer/musicpause");
	}

	public void previousmusic()
	{
		//Backward
		musicprogress--;
		if (musicprogress<0) 
		{
			musicprogress = musiclist.Length-1;
		}
		audio.clip = musiclist[musicprogress];
		audio.Play();
		imgplaypause.sprite = Resources.Load<Sprite>("musicplayer/musicpause");
	}

	public void clickplaypause()
	{
		audiopaused = !audiopaused;
		if (audiopaused==false) {
			imgplaypause.sprite = Resources.Load<Sprite>("musicplayer/musicpause");
			audio.Play();
		}
		else {
			imgplaypause.sprite = Resources.Load<Sprite>("musicplayer/musicplay");
			audio.Pause();
		}
	}

	public void clicksoundmute()
	{
		audiowamuted = !audiowamuted;
		audio.mute = audiowamuted;
		if (audiowamuted) {
			imgsoundstate.sprite = Resources.Load<Sprite>("musicplayer/soundoff");
		}
		else {
			imgsoundstate.sprite = Resources.Load<Sprite>("musicplayer/soundon");
		}
	}

	//--------------------------------------
	string addstrech(string str)
	{
		int igetallrand;
		// igetallrand (0–3) picks one of the four groups to leave out; each other group appends
		// one id, so exactly three stretching ids are added.
		igetallrand = Random.Range(0,4);
		if (igetallrand!=0) {
			int irand;
			irand = Random.Range(0,2);
			if (irand==0) {
				str = str + ",86";
			}
			else {
				str = str + ",86";
			}
		}
		if (igetallrand!=1) {
			int irand;
			irand = Random.Range(0,3);
			if (irand==0) {
				str = str + ",90";
			}
			else if (irand==1) {
				str = str + ",91";
			}
			else {
				str = str + ",94";
			}
		}
		if (igetallrand!=2) {
			int irand;
			irand = Random.Range(0,3);
			if (irand==0) {
				str = str + ",93";
			}
			else if (irand==1) {
				str = str + ",100";
			}
			else {
				str = str + ",101";
			}
		}
		if (igetallrand!=3) {
			int irand;
			irand = Random.Range(0,3);
			if (irand==0) {
				str = str + ",97";
			}
			else if (irand==1) {
				str = str + ",98";
			}
			else {
				str = str + ",89";
			}
		}
		return str;
	}

	public void clicksound()
	{
		sound = !sound;
		if (sound == true)
		{
			imgsoundstate.sprite = Resources.Load<Sprite>("musicplayer/soundon");
		}
		else
		{
			imgsoundstate.sprite = Resources.Load<Sprite>("musicplayer/soundoff");
		}
		audio.mute = !sound;
	}

//---------------------------------- Video
	public void forcestop()
	{
		m_srcVideo.Stop();
		// Hides the active card's screen so a stopped frame is not left visible.
		objexos[idactif].GetComponent<manageexoentryv2>().objscreen.SetActive(false);
	}

	private void OnEnd()
	{
		// Restarts playback when a clip ends, so the short video loops.
		m_srcVideo.Play();
	}

	private void OnFirstFrameReady()
	{
		// The active card's screen is shown only once a frame is ready, avoiding an empty screen
		// while loading.
		objexos[idactif].GetComponent<manageexoentryv2>().objscreen.SetActive(true);
	}

	public void loadandplayvideo(int id2,string url2)
	{
		// Every card's screen is hidden first; OnFirstFrameReady shows the new active one later.
		idactif = id2;
		for (int k=0;k<objexos.Length;k++) {
			objexos[k].GetComponent<manageexoentryv2>().objscreen.SetActive(false);
		}
		StartCoroutine(waitloadandplayvideo(url2));
	}

	IEnumerator waitloadandplayvideo(string url)
	{
		m_srcVideo.Stop();
		// Short waits separate stop, load and play; the player's render target is switched to the
		// active card's screen before play.
		yield return new WaitForSeconds(0.025f);
		m_srcVideo.Load(url);
		m_srcVideo.m_TargetMaterial[0] = objexos[idactif].GetComponent<manageexoentryv2>().objscreen;
		yield return new WaitForSeconds(0.05f);
		m_srcVideo.Play();
	}
//---------------------------------- LOAD IMAGES/VIDEOS
	IEnumerator loading(int[] ids)
	{
		objblock.SetActive(true);

		for (i=0;i<ids.Length;i++) {
			// The first lengthwarmup+4 cards share 0–100 %; e.g. with 3 warm-ups card 2 covers
			// 28–42 %. Later cards report 100 % while loading in the background.
			int iloaded = 100;
			int iloadedmax = 100;

			if (i<= lengthwarmup+3) {
				iloaded = i * 100 / (lengthwarmup + 4);
				iloadedmax = (i+1) * 100 / (lengthwarmup + 4);
			}
			if (iloaded>100) {
				iloaded = 100;
			}
			tmpload.text = iloaded + " %";

			// Images are cached as "img" plus the image name directly in the persistent data
			// folder, not in a subfolder.
			listexo.exercice exoslct = GameObject.Find("listsport").GetComponent<listexo>().listexercices[ids[i]];

			//image img
			if (!File.Exists(Application.persistentDataPath + "/img" + exoslct.img))
			{
				//image does not exist
				showdebug("image " + exoslct.img + " does not exist...downloading");

				//load img
				string urlimg = "https://media.example/images/" + exoslct.img + ".png"; 
				WWW www = new WWW(urlimg);
				// The image download fills the first fifth of this card's slice of the percentage,
				// the video the rest.
				StartCoroutine(ShowProgress(www,iloaded,iloaded + (iloadedmax-iloaded)/5));
				yield return www;
			
				if(!string.IsNullOrEmpty(www.error))
				{
					Debug.Log("Error load image");
				}
				else if (www.texture.width<=0 || www.texture.height<=0) {
					Debug.Log("Error load image size");
				}
				else 
				{
					saveimg(www.texture,exoslct.img);
				}
				// A failed or empty download is only logged; showimage then finds no file and
				// leaves the card's image unset.
				www.Dispose();
			}
			else 
			{
				showdebug("Image " + exoslct.img + " exist");
			}
			showimage(i,exoslct.img);

			// video short
			string strURL = exoslct.video10sec;
			string write_path = Application.persistentDataPath + "/Data/" + strURL;
			showdebug(write_path);
			if (!File.Exists(write_path))
			{
				//video does not exist yet -> download
				string urlload = "https://media.example/videoshort/" + exoslct.video10sec;
				WWW www = new WWW(urlload);
				StartCoroutine(ShowProgress(www,iloaded+ (iloadedmax-iloaded)/5,iloadedmax));
				yield return www;
				
				if(string.IsNullOrEmpty(www.error))
				{
					// The Data folder is created on first use before the video is written.
					if (!Directory.Exists(Application.persistentDataPath + "/Data"))
					{
						Directory.CreateDirectory(Application.persistentDataPath + "/Data");
					}		
					File.WriteAllBytes(write_path, www.bytes);
					showdebug("Video " + exoslct.video10sec + " loaded");
				}
				else
				{
					showdebug(www.error);
				}
				
				www.Dispose();
				www = null;
				// Releases assets left unreferenced by the download before the next card.
				Resources.UnloadUnusedAssets();
			}
			else
			{
				showdebug("Video " + exoslct.video10sec + " exist");

			}
			// Set even if the download failed, so the card points at a path that may not exist
			// yet; checknextisloaded retries it when the card comes next.
			objexos[i].GetComponent<manageexoentryv2>().urlshort = "file://" + write_path;

			// After the first lengthwarmup+4 cards, the blocking panel is removed: a resumed
			// session prepares the last saved card and snaps to it, a new one prepares card 0 and
			// shows 100 % briefly.
			if (i == lengthwarmup+3)
			{
				if (isbackupedup == true) {
					objblock.SetActive(false);
					objexos[lastfound].GetComponent<manageexoentryv2>().preparenext(true);
					StartCoroutine(waitandsnap());
				}
				else {
					objexos[0].GetComponent<manageexoentryv2>().preparenext(true);
					StartCoroutine(waitandstart());
				}
			}
		}
	}

	/// <summary>
	/// Runs when a card becomes next: downloads its short video if still missing and loads its
	/// image if it was never shown, covering downloads that failed or have not yet been reached by
	/// loading().
	/// </summary>
	IEnumerator checknextisloaded(int val)
	{
		listexo.exercice exoslct = GameObject.Find("listsport").GetComponent<listexo>().listexercices[idsexo[val]];

		// video short
		string strURL = exoslct.video10sec;
		string write_path = Application.persistentDataPath + "/Data/" + strURL;
		showdebug("Recheck video : " + write_path);
		if (!File.Exists(write_path))
		{
			//video does not exist yet -> download
			string urlload = "https://media.example/videoshort/" + exoslct.video10sec;
			WWW www = new WWW(urlload);
			
			yield return www;
			if(string.IsNullOrEmpty(www.error))
			{
				if (!Directory.Exists(Application.persistentDataPath + "/Data"))
				{
					Directory.CreateDirectory(Application.persistentDataPath + "/Data");
				}		
				File.WriteAllBytes(write_path, www.bytes);
				showdebug("Video " + exoslct.video10sec + " loaded");
			}
			else
			{
				showdebug(www.error);
			}
			
			www.Dispose();
			www = null;
			Resources.UnloadUnusedAssets();
		}
		objexos[val].GetComponent<manageexoentryv2>().urlshort = "file://" + write_path;

		//image img
		if (bimgloaded[val]==false)
		{
			if (!File.Exists(Application.persistentDataPath + "/img" + exoslct.img))
			{
				//image does not exist
				showdebug("Reload Image " + exoslct.img + " does not exist...downloading");
				
				//load img
				string urlimg = "https://media.example/images/" + exoslct.img + ".png"; 
				WWW www = new WWW(urlimg);
				yield return www;
				
				if(!string.IsNullOrEmpty(www.error))
				{
					Debug.Log("Error load image");
				}
				else if (www.texture.width<=0 || www.texture.height<=0) {
					Debug.Log("Error load image size");
				}
				else 
				{
					saveimg(www.texture,exoslct.img);
				}
				www.Dispose();
			}
			else 
			{
				showdebug("Reload Image " + exoslct.img + " exist");
			}
			showimage(val,exoslct.img);
		}
	}

	IEnumerator ShowProgress(WWW www,int imin,int imax) 
	{
		float fmin = imin;
		float fmax = imax;
		// Maps the request's progress 0–1 onto imin–imax every 0.05 s; e.g. imin 28, imax 42 at
		// half progress shows 35 %, also filling imgpourcentage.
		while( !www.isDone && www!=null ) {
			float pourcent = fmin + ((fmax-fmin) * www.progress);
			if (pourcent>100) {pourcent = 100;}
			int ipourcent = (int)(pourcent);
			tmpload.text =  ipourcent + " %";
			imgpourcentage.fillAmount = pourcent/100;
			yield return new WaitForSeconds(0.05f);
		}
	}

	IEnumerator waitandstart()
	{
		tmpload.text = "100 %";
		yield return new WaitForSeconds (0.5f);
		objblock.SetActive(false);
	}

	// the exercise's image on its card, once the file is there
	void showimage(int val,string img)
	{
		if (File.Exists(Application.persistentDataPath + "/img" + img))
		{
			byte[] bytes = File.ReadAllBytes(Application.persistentDataPath + "/img" + img);
			// The 1x1 texture is resized by LoadImage to the decoded image; the sprite uses the
			// whole texture with its pivot at the bottom-left.
			Texture2D textureload = new Texture2D(1,1);
			textureload.LoadImage(bytes);

			objexos[val].GetComponent<manageexoentryv2>().imgposition.sprite =  Sprite.Create(textureload,new Rect(0, 0, textureload.width, textureload.height), Vector2.zero);
			bimgloaded[val] = true;
		}
	}

	void saveimg(Texture2D texture,string filename)
	{
		showdebug("SAVE : " + filename);
		File.WriteAllBytes(Application.persistentDataPath + "/img" + filename, texture.EncodeToPNG());
	}

	void resizescreen()
	{
		// Sizes the list in the canvas's own units; e.g. 1080x1920 at scale 1 gives a 945 card
		// height, snapcenter 960-225-472.5 = 262.5, and a 1098x3840 scroll view.
		float swidth = Screen.width / GetComponent<RectTransform>().localScale.x;
		float sheight = Screen.height / GetComponent<RectTransform>().localScale.y;
		Debug.Log("Screen : " + swidth + "/" + sheight);

		float colsize = 450f;
		float coef = 0.875f;
		float cursize = coef * swidth;
		float snapcenter = sheight/2 -(colsize/2)-(cursize/2);
		Debug.Log("Snap center : " + snapcenter);

		rectscrollview.sizeDelta = new Vector2(swidth+18f,sheight*2f);
		rectscrollview.anchoredPosition = new Vector2(9f,snapcenter);

	}


	//--------------------------------
	void showdebug(string str)
	{
		Debug.Log(str);
	}
}
