/*
 * Drives one exercise card in a session carousel. It shows the pose, runs a start-up countdown the
 * first time its toggle turns on, then times the exercise and tells the manager when the target
 * time is reached. setupposition must be called first, because it sets the manager, the target
 * time and any saved elapsed time. Update polls the Toggle every frame and turns its on and off
 * edges into juston and justoff. Elapsed seconds are stored in PlayerPrefs per id and restored by
 * setupposition.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
#pragma warning disable 0219
#pragma warning disable 0168

public class manageexoentryv2 : MonoBehaviour
{
    public manageexov2 manager;
    public GameObject objscreen;
    bool hasbeenon;
    bool wason;
    bool started;
    bool ended;

    bool inexplanation;
    bool soundstart;
    bool soundwasmute;
    public float timetot;

    int id;
    int positionid;
    int timetodo;
    public Image imgposition;
    public TextMeshProUGUI tmptitle;
    public TextMeshProUGUI tmptime;
    public TextMeshProUGUI tmpgoal;
    public TextMeshProUGUI tmpcountdown;

    public string urlshort;

    bool bHiit;

    public void  setupposition(int id2, int val, manageexov2 manager2, bool nocoef,bool bHiit2)
    {
        bHiit = bHiit2;
        id = id2;
        positionid = val;
        manager = manager2;
        listexo.exercice exe = GameObject.Find("listsport").GetComponent<listexo>().listexercices[val];
        imgposition.sprite = Resources.Load<Sprite>("fitnessposition/" + exe.img);
        tmptitle.text = exe.title;
        Color col = imgposition.color;
        col.a = 0.5f;
        imgposition.color = col;


        // HIIT cards always run for 20 seconds. Otherwise the exercise time is scaled by the
        // stored coefficient and truncated, e.g. 30 s with coef 0.75 gives 22 (22.5 cut down); a
        // missing coefficient reads as 0 and gives 0.
        if (bHiit)
        {
            timetodo = 20;
        }
        else
        {
            timetodo = exe.times;
            if (!nocoef)
            {
                float coef = PlayerPrefs.GetFloat("101fitnesscoef");
                coef = coef * timetodo;
                timetodo = (int)coef;
            }
        }
        tmpgoal.text = "<#F6403E>" + timetodo.ToString() + "</color> sec";

        if (PlayerPrefs.HasKey("101fitnesssavetimeid" + id.ToString()))
        {
            timetot = PlayerPrefs.GetInt("101fitnesssavetimeid" + id.ToString());
            showtime();
        }
    }

    private void Start()
    {
        hasbeenon = false;
        wason = false;
        started = false;
        soundstart = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Once deletetoggle has removed the Toggle, this card stops updating and its timer
        // freezes.
        if (GetComponent<Toggle>() != null)
        {
            if (GetComponent<Toggle>().isOn)
            {
                if (started)
                {
                    // While an explanation is open, time does not advance; each frame only checks
                    // whether the explanation has ended.
                    if (inexplanation)
                    {
                        endexplanation();
                    }
                    else
                    {
                        timetot += Time.deltaTime;
                        showtime();
                    }
                }
                if (wason == false)
                {
                    juston();
                }

            }
            else
            {
                if (wason == true)
                {
                    justoff();
                }

            }
        }

    }

    void showtime()
    {
        // Splits whole seconds into the digits of mm:ss, e.g. 125.7 becomes 125 and shows "02:05".
        int iint = (int)timetot;
        int time0 = iint / (10 * 60);
        int time1 = iint % (10 * 60) / 60;
        int time2 = iint % (60) / 10;
        int time3 = iint % (10);
        tmptime.text = time0.ToString() + time1.ToString() + ":" + time2.ToString() + time3.ToString();
        int iremain = timetodo - iint;

        // The beep sequence starts when exactly 3 seconds remain. soundstart is never cleared, so
        // it plays only once per card.
        if (iremain == 3 && !soundstart)
        {
            StartCoroutine(gosound());
        }

        if (iremain >= 0)
        {
            tmpgoal.text = "<#F6403E>" + iremain.ToString() + "</color> sec";
        }
        // ended makes exoover fire a single time, and started keeps it from firing during the
        // countdown or when setupposition restores a saved time.
        if (iremain < 1 && !ended && started)
        {            
            ended = true;
            manager.exoover(id);
        }

        // Elapsed seconds are written on every call, which is every frame while the timer runs.
        PlayerPrefs.SetInt("101fitnesssavetimeid" + id.ToString(), iint);
    }

    void juston()
    {
        Debug.Log("ACTIVE ID : " + id);
        wason = true;
        manager.loadandplayvideo(id, urlshort);
        // Only the first activation starts the countdown and tells the manager to enable the next
        // card.
        if (hasbeenon == false)
        {
            firstopen();
        }
        Color col = imgposition.color;
        col.a = 1f;
        imgposition.color = col;
    }

    void firstopen()
    {
        hasbeenon = true;
        manager.activenext(id);
        StartCoroutine(countdown());
    }

    IEnumerator countdown()
    {
        int icountmax = 7;
        // The countdown lasts 7 seconds, 10 when the coefficient is above 0.99, and 5 for HIIT
        // regardless of the coefficient.
        if (PlayerPrefs.GetFloat("101fitnesscoef") > 0.99f) { icountmax = 10; }

        if(bHiit)
        {
            icountmax = 5;
        }

        for (int i = icountmax; i >= 1; i--)
        {
            tmpcountdown.text = i.ToString();
            yield return new WaitForSeconds(1f);
        }
        tmpcountdown.text = "GO";
        yield return new WaitForSeconds(0.5f);
        tmpcountdown.text = string.Empty;
        started = true;

        // Storing 1 marks this card as started, so setupposition restores a time for it next time.
        PlayerPrefs.SetInt("101fitnesssavetimeid" + id.ToString(), 1);
        PlayerPrefs.Save();
    }

    IEnumerator gosound()
    {
        soundstart = true;
        // Beeps at 0, 1, 2, 3 and 3.2 seconds after starting, which matches 3, 2, 1 and 0 seconds
        // remaining plus a quick extra beep.
        for (int i = 0; i < 3; i++)
        {
            GetComponent<AudioSource>().Play();
            yield return new WaitForSeconds(1f);
        }
        GetComponent<AudioSource>().Play();
        yield return new WaitForSeconds(0.2f);
        GetComponent<AudioSource>().Play();
    }

    void justoff()
    {
        wason = false;
        Color col = imgposition.color;
        col.a = 0.5f;
        imgposition.color = col;
    }

    public void preparenext(bool fast)
    {
        if (fast)
        {
            // Turning the toggle on lets the next Update call juston. Without fast, nothing
            // happens.
            GetComponent<Toggle>().isOn = true;
            manager.objcarousel.GetComponent<AsPerSpec.CarouselToggler>().CenterOnToggled();
        }
    }


    public void deletetoggle()
    {
        Destroy(GetComponent<Toggle>());  
    }

    public void clickexpla()
    {
        Debug.Log("Start explan");
        // The manager's mute state is kept so that endexplanation can restore it instead of simply
        // unmuting.
        soundwasmute = manager.GetComponent<AudioSource>().mute;
        manager.GetComponent<AudioSource>().mute = true;
        inexplanation = true;
        manager.forcestop();
        GameObject.Find("menumanager").GetComponent<menumanager>().showexplanation(positionid);
    }

    void endexplanation()
    {
        // Waits for a PlayerPrefs key named endexplanation and consumes it, so the next
        // explanation has to wait again. This check runs only while the toggle is on and started
        // is true.
        if (PlayerPrefs.HasKey("endexplanation"))
        {
            PlayerPrefs.DeleteKey("endexplanation");
            inexplanation = false;
            manager.GetComponent<AudioSource>().mute = soundwasmute;

            manager.loadandplayvideo(id, urlshort);
        }
    }
}
