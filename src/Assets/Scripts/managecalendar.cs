/*
 * Builds a scrollable month calendar inside a parent UI object and lets the user schedule a
 * reminder notification for a chosen day. setupcal works out the month shown from today plus a
 * month offset, then fills the grid: blank cells to align the 1st under its weekday, then one cell
 * per day, colored and made clickable from PlayerPrefs flags. Clicking a day opens the reminder
 * panel, changeremind validates the typed hour and minute, and clickremind schedules the
 * notification, stores a flag and rebuilds the grid. Every rebuild calls deleteprevious first,
 * which removes all objects tagged "calendar".
 */
using UnityEngine;
using TMPro;
using I2.Loc;
using System;
using UnityEngine.UI;

public class managecalendar : MonoBehaviour {

    public GameObject objme;
    public GameObject objparent;
    public GameObject objprefab;
    public GameObject objempty;
    public GameObject objreminder;
    public GameObject objbtnpro;
    public TextMeshProUGUI tmpmonth;
    public TextMeshProUGUI tmpmonthbefore;
    public TextMeshProUGUI tmpmonthafter;
    public TextMeshProUGUI tmpyear;
    public TextMeshProUGUI tmpdateremind;
    public Color colnull;
    public Color collcurrent;
    public Color colbefore;
    public Color colafter;
    public Color coltextblack;
    public InputField inputhour;
    public InputField inputmin;
    public Button btnokremind;
    /// <summary>
    /// Set by setupcal to now shifted by monthdecal, so it keeps today's day and time; clickonafter
    /// then moves its day and clickremind its hour and minute.
    /// </summary>
    DateTime curentdate;
    DateTime curentdatetoday;
    int currentday;
    int currentmonth;
    int currentyear;
    /// <summary>
    /// Month offset from the current month; 0 shows this month, negative values show past months.
    /// </summary>
    int monthdecal;
    /// <summary>
    /// Loop counter shared as a field by both loops in setupcal.
    /// </summary>
    int i;

    // Use this for initialization
    void Start () {
        monthdecal = 0;
        if (PlayerPrefs.HasKey("101profitness") == true)
        {
            objbtnpro.SetActive(false);
        }
        setupcal();
    }
	
    void setupcal()
    {
        // AddMonths clamps the day to the target month's length, so from day 31 one month ahead
        // into a 30-day month gives day 30.
        curentdate = DateTime.Now.AddMonths(monthdecal);
        currentday = curentdate.Day;
        currentmonth = curentdate.Month;
        currentyear = curentdate.Year;
        tmpmonth.text = LocalizationManager.GetTranslation("calendar/month" + currentmonth.ToString());
        tmpyear.text = currentyear.ToString();
        // Month labels wrap, so month 1 shows month 12 as the previous label and month 12 shows
        // month 1 as the next.
        if (currentmonth> 1) {
            tmpmonthbefore.text = LocalizationManager.GetTranslation("calendar/month" + (currentmonth-1).ToString());
        }else
        {
            tmpmonthbefore.text = LocalizationManager.GetTranslation("calendar/month12" );
        }
        if (currentmonth <12)
        {
            tmpmonthafter.text = LocalizationManager.GetTranslation("calendar/month" + (currentmonth+1).ToString());
        }else
        {
            tmpmonthafter.text = LocalizationManager.GetTranslation("calendar/month1");
        }

        // One blank cell per weekday before the 1st, Monday first: a month starting on Thursday
        // gets 3 blanks.
        int decalprev = getdaydecal(curentdate);

        for (i=0;i< decalprev; i++)
        {
            GameObject instempty = Instantiate(objempty);
            instempty.transform.SetParent(objparent.transform);
            // Local scale is reset after reparenting because SetParent keeps world scale by
            // default, which can distort cells under a scaled canvas.
            instempty.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);

        }

        int maxday = getmaxday(curentdate);
        for (i = 1; i < maxday+1; i++)
        {
            GameObject inst = Instantiate(objprefab);
            inst.transform.SetParent(objparent.transform);
            inst.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
            Color colbckg = colnull;
            Color coltext = coltextblack;
            bool clickable = false;
            // Today in the current month is highlighted and clickable; days of later months and
            // later days this month are colored if a reminder flag exists, otherwise clickable;
            // all other days are never clickable and are colored only if their "over" flag exists.
            if ((monthdecal==0) && (currentday==i))
            {
                colbckg = collcurrent;
                clickable = true;
            } else if ((monthdecal>0)||((monthdecal == 0) && (currentday < i)))
            {
                // Key format is prefix plus day/month/year without zero padding; clickremind
                // writes the same format, so both must change together.
                if (PlayerPrefs.HasKey("101fitnessrappel" + i.ToString()+"/"+ currentmonth.ToString() + "/" + currentyear.ToString()) == true)
                {
                    colbckg = colafter;
                    coltext = Color.white;
                }
                else
                {
                    clickable = true;
                }
            }else 
            {
                if (PlayerPrefs.HasKey("101fitnessover" + i.ToString() + "/" + currentmonth.ToString() + "/" + currentyear.ToString()) == true)
                {
                    colbckg = colbefore;
                    coltext = Color.white;
                }
            }
            inst.GetComponent<manageentrycalendar>().setupcalendar(i, colbckg, coltext, clickable);
        }
    }

   public void clickonafter(int val)
    {
        // Moves to day val while keeping month, year and time: from day 20 with val 7 this adds
        // -13 days.
        curentdate = curentdate.AddDays(val- curentdate.Day);
        Debug.Log("Click on " + val+"/"+ LocalizationManager.GetTranslation("calendar/month" + currentmonth.ToString())+"/"+ currentyear.ToString());
        objreminder.SetActive(true);
        tmpdateremind.text = val.ToString()+ " " + LocalizationManager.GetTranslation("calendar/month" + currentmonth.ToString()) + " " + currentyear.ToString();
        // Prefills both fields with the current time as two-digit 24-hour values.
        string hour = DateTime.Now.ToString("HH");
        string minutes= DateTime.Now.ToString("mm");
        inputhour.text = hour;
        inputmin.text= minutes;
    }

    public void changeremind()
    {
        int hour;
        int min;
        // The non-short-circuit & runs both TryParse calls, so hour and min are always assigned
        // before the range check.
        bool parsed = int.TryParse(inputhour.text, out hour) & int.TryParse(inputmin.text, out min);
        if (parsed && (hour >=0) && (hour<24) &&(min>=0)&&(min<60)){
            btnokremind.interactable = true;
        }else
        {
            btnokremind.interactable = false;

        }
    }

    public void clickremind()
    {
        // int.Parse relies on the OK button having been enabled only after changeremind accepted
        // both fields.
        int hour = int.Parse(inputhour.text);
        int min = int.Parse(inputmin.text);
        // Sets hour and minute by adding the difference; seconds stay as they were when setupcal
        // built curentdate.
        curentdate =curentdate.AddHours(hour- curentdate.Hour);
        curentdate = curentdate.AddMinutes(min - curentdate.Minute);
       int date1 = convertDateTimeToSeconds(curentdate);// your event date
       // Delay in seconds from now until the chosen time, passed as the notification delay.
       int diff = date1 - convertDateTimeToSeconds(DateTime.Now); //calculating difference
      Debug.Log("Diff is " + (date1 - convertDateTimeToSeconds(DateTime.Now)).ToString());
        LocalizedString myNewString = "Notifreminder";

        // Integer Range excludes its maximum, so the id is between 50 and 999.
        int rand = UnityEngine.Random.Range(50, 1000);
        UTNotifications.Manager.Instance.ScheduleNotification(diff, "101 Fitness", myNewString, rand);
        PlayerPrefs.SetInt("101fitnessrappel" + curentdate.Day.ToString() + "/" + currentmonth.ToString() + "/" + currentyear.ToString(), 1);
        objreminder.SetActive(false);
        // Rebuilding redoes curentdate from now and monthdecal, so the grid keeps showing the same
        // month.
        deleteprevious();
        setupcal();
    }

    public void clicknext()
    {
        monthdecal = monthdecal + 1;
        deleteprevious();
        setupcal();


    }
    public void clickprevious()
    {
        monthdecal = monthdecal - 1;
        deleteprevious();
        setupcal();

    }

    void deleteprevious()
    {
        GameObject[] allobject = GameObject.FindGameObjectsWithTag("calendar");
        foreach(GameObject me in  allobject)
        {
            Destroy(me);
        }
    }

    /// <summary>
    /// Returns the Monday-based index, 0 to 6, of the month's 1st weekday by comparing the
    /// DayOfWeek name; Sunday falls through to 6.
    /// </summary>
    int getdaydecal(DateTime dt)
    {
       
        Debug.Log(" Date today " + dt);
        dt = dt.AddDays(1-dt.Day);
        Debug.Log(" Date 1st " + dt);
        string me = dt.DayOfWeek.ToString();
        Debug.Log(dt+" First day is "+me);
        if (me== "Monday")
        {
            return 0;

        }
        else if (me == "Tuesday")
        {
            return 1;

        }
        else if (me == "Wednesday")
        {
            return 2;

        }
        else if (me == "Thursday")
        {
            return 3;

        }
        else if (me == "Friday")
        {
            return 4;

        }
        else if (me == "Saturday")
        {
            return 5;

        }
        return 6;
    }

    public void clickpro()
    {
        GameObject.Find("menumanager").GetComponent<menumanager>().showgopro();
        clickclsoe();
    }

    public void clickclsoe()
    {
 
        GameObject.Find("menumanager").GetComponent<menumanager>().changetab(-99);

        Destroy(objme);
    }

    /// <summary>
    /// Walks 35 days forward and keeps the last day still in the starting month, which gives the
    /// month length since no month exceeds 31 days: from the 15th of a 30-day month it returns 30.
    /// </summary>
    int getmaxday(DateTime dt)
    {
        int maxday = dt.Day;
        int initialmonth = dt.Month;
        for (int i = 0; i < 35; i++)
        {
            dt = dt.AddDays(1);
            if (dt.Month==initialmonth)
            {
                maxday = dt.Day;
            }
        }
        return maxday;
    }

    int convertDateTimeToSeconds(DateTime dateTimeToConvert)
    {
        // seconds since a fixed reference date, so differences stay correct across years
        int datetimeAsSeconds = (int)(dateTimeToConvert - new DateTime(2000, 1, 1)).TotalSeconds;

        return datetimeAsSeconds;
    }
}
