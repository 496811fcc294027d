/*
 * Edits the player's age, height, weight and program goal. Start loads the stored values into the
 * input fields and labels. Each change handler validates its input and writes the accepted value
 * back to the field; height and weight also recompute the BMI label through calculimc. gosave
 * stores the edited values and, when the goal changed, rebuilds the current week's session numbers
 * and reloads the main scene. It then sends the new values through managesetting.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class managechangeuserinfo : MonoBehaviour {

    public GameObject objsettings;
    public GameObject objderoulgoal;

    public Image imgavatar2;

    public TextMeshProUGUI tmpname;
    public TextMeshProUGUI tmpgoal;
    public TextMeshProUGUI tmpbmi;
    public TextMeshProUGUI tmpbmisub;

    private int age;

    private int height;
    private int weight;

    private int goalid;
    private int goalstart;

    private int i;

    private bool weightok;
    private bool heightok;

    private float valheight;
    private float valweight;

    public InputField inputage;
    public InputField inputweight;
    public InputField inputheight;

    private bool showgoal;

	// Use this for initialization
	void Start () {

        imgavatar2.sprite = objsettings.GetComponent<managesetting>().imgavatar.sprite;

        tmpname.text = PlayerPrefs.GetString("101fitnessname");

        // Height and weight are stored as floats but truncated to whole numbers for the fields and
        // the BMI.
        weight = (int)PlayerPrefs.GetFloat("101fitnessweight");
        inputweight.text = weight.ToString();

        height = (int)PlayerPrefs.GetFloat("101fitnessheight");
        inputheight.text = height.ToString();

        age = PlayerPrefs.GetInt("101fitnessageplayer");
        inputage.text = age.ToString();

        goalid = PlayerPrefs.GetInt("101fitnessgoal");
        // goalstart keeps the goal loaded at start so gosave can tell whether it changed.
        goalstart = goalid;

        I2.Loc.LocalizedString _MyLocalized = "program/" + goalid.ToString();
        string strtemp = _MyLocalized;
        tmpgoal.text = strtemp;

        calculimc();

    }

    public void newimage(Sprite spr)
    {
        imgavatar2.sprite = spr;
    }

    public void changeage(string strage)
    {
        // A failed parse leaves intage at 0, which fails the range check, so anything outside
        // 13–99 restores the previous age in the field.
        int.TryParse(strage, out int intage);

        if(intage>12 && intage < 100)
        {
            age = intage;
        }
        inputage.text = age.ToString();

    }

    public void changeheight(string strheight)
    {
        int.TryParse(strheight, out int intheight);

        // Height and weight both accept 50–249; other input restores the previous value before the
        // BMI is recomputed.
        if (intheight > 49 && intheight < 250)
        {
            height = intheight;
        }
        inputheight.text = height.ToString();

        calculimc();
    }

    public void changeweight(string strweight)
    {
        int.TryParse(strweight, out int intweight);
        if (intweight > 49 && intweight < 250)
        {
            weight = intweight;
        }
        inputweight.text = weight.ToString();

        calculimc();
    }

    public void clickgoalderoul()
    {
        showgoal = !showgoal;
        objderoulgoal.SetActive(showgoal);
    }

    public void changegoal(int val)
    {
        goalid = val;
        I2.Loc.LocalizedString _MyLocalized = "program/" + goalid.ToString();
        string strtemp = _MyLocalized;
        tmpgoal.text = strtemp;

        showgoal = false;
        objderoulgoal.SetActive(showgoal);
    }

    /// <summary>
    /// BMI is weight divided by height in metres squared: 180 and 75 give 75 / 3.24 ≈ 23.1,
    /// category 2. A height of 0 makes the float division give Infinity, or NaN when weight is also
    /// 0, and both fall through to category 6.
    /// </summary>
    void calculimc()
    {
        float cm = height;
        cm /= 100;
        cm = cm * cm;

        cm = weight / cm;

        tmpbmi.text = cm.ToString("F1");

        int id = 0;

        if (cm < 16.5f)
        {
            id = 0;
        }
        else if (cm < 18.5f)
        {
            id = 1;
        }
        else if (cm < 25f)
        {
            id = 2;
        }
        else if (cm < 30f)
        {
            id = 3;
        }
        else if (cm < 35f)
        {
            id = 4;
        }
        else if (cm < 40f)
        {
            id = 5;
        }
        else
        {
            id = 6;
        }

        I2.Loc.LocalizedString _MyLocalized = "settings/bmi/" + id.ToString();
        string strtemp = _MyLocalized;
        tmpbmisub.text = strtemp;
    }

    public void gosave()
    {
        // Values are re-read from the fields, falling back to the last accepted ones when a field
        // doesn't parse; height and weight are saved as floats.
        int newage = int.TryParse(inputage.text, out int parsedage) ? parsedage : age;
        float newweight = float.TryParse(inputweight.text, out float parsedweight) ? parsedweight : weight;
        float newheight = float.TryParse(inputheight.text, out float parsedheight) ? parsedheight : height;

        Debug.Log("Save height " + newheight + " / " + newweight);

        PlayerPrefs.SetFloat("101fitnessheight", newheight);
        PlayerPrefs.SetFloat("101fitnessweight", newweight);
        PlayerPrefs.SetInt("101fitnessageplayer", newage);

        // on  est obligé de recharger le level pour avoir les nouevaux PR saullement si le goal a changé /// 

        if (goalstart != goalid)
        {
            if (PlayerPrefs.HasKey("101startprogram") == true)
            {
                string strstart = PlayerPrefs.GetString("101startprogram");
                System.DateTime dt = System.DateTime.Parse(strstart);

                // Counts whole weeks since the stored program start: 15 days gives week 2.
                System.TimeSpan oDate = System.DateTime.Now - dt;
                int daysdiff = oDate.Days;
                daysdiff = daysdiff / 7;

                int nbrsessionperweek = PlayerPrefs.GetInt("101programsessionperweek");

                // Each goal starts at its own base number, 5 for ids other than 0, 1 and 2, plus 5
                // per elapsed week; goal 0 in week 2 starts at 90.
                int newsessiontobeginwith = 5;

                // on recupere la sessions
                if (goalid == 0) // FULL BODY /// 
                {
                    newsessiontobeginwith = 80 + (5 * daysdiff);
                }
                else if (goalid == 1) // ABS / ///
                {
                    newsessiontobeginwith = 5 + (5 * daysdiff);
                }
                else if (goalid == 2) // Fat Burgger ////
                {
                    newsessiontobeginwith = 155 + (5 * daysdiff);
                }

                // Consecutive numbers are stored under the week index followed by the session
                // index, so with three sessions per week, keys ending in 20, 21 and 22 receive 90,
                // 91 and 92.
                for (i = 0; i < nbrsessionperweek; i++)
                {
                    PlayerPrefs.SetInt("101programsessionnbr" + daysdiff.ToString() + string.Empty + i.ToString(), newsessiontobeginwith);
                    newsessiontobeginwith++;
                }
            }
            PlayerPrefs.SetInt("101fitnessgoal", goalid);
            // The reload is requested here, but nothing returns, so the update request and goback
            // below still run in this same call.
            Application.LoadLevel("main");
        }
        string str1 = PlayerPrefs.GetInt("101fitnessidplayer").ToString();

        // Weight and height are formatted with the invariant culture so the URL uses a dot as the
        // decimal separator whatever the device locale.
        string url = "https://api.backend.example/101fitness/2_2/101fitnessupdateinfo2_2.php?id=" + str1 + "&weight=" + newweight.ToString(System.Globalization.CultureInfo.InvariantCulture) + "&height=" + newheight.ToString(System.Globalization.CultureInfo.InvariantCulture) + "&age=" + newage.ToString();

        objsettings.GetComponent<managesetting>().goupdateuserinfo(url);

        objsettings.GetComponent<managesetting>().goback();
    }
}
