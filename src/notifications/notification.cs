/*
 * Schedules twelve local notifications through UTNotifications, the first at the next occurrence
 * of a time of day stored in PlayerPrefs, which defaults to 21:00. Start initializes the manager
 * and starts a coroutine that waits 4 s, computes the seconds until that time, cancels ids 1 to
 * 12, and schedules them again only when the notification setting equals 1. The first seven fire a
 * day apart, and later ones follow after gaps of 3, 3, 3, 5 and 10 days.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UTNotifications;
using I2.Loc;


public class notification : MonoBehaviour {


    // Use this for initialization
    void Start () {        
        // Runs before the coroutine's 4 s wait, so the manager is set up before any cancel or
        // schedule call.
        UTNotifications.Manager.Instance.Initialize(false, 0, false);
        StartCoroutine(waitandgo());
    }

    private IEnumerator waitandgo () {
        yield return new WaitForSeconds(4f);
        int lg = PlayerPrefs.GetInt("101fitnesslg");
        LocalizedString _MyLocalizedString;
        string listid = string.Empty;

        int sec = 86400;
        // Missing settings are written back as 21:00, so later reads find them.
        if (!PlayerPrefs.HasKey("101fitnessnotifminutes"))
        {
            PlayerPrefs.SetInt("101fitnessnotifminutes", 00);
        }
        if (!PlayerPrefs.HasKey("101fitnessnotifhours"))
        {
            PlayerPrefs.SetInt("101fitnessnotifhours", 21);
        }
        int minutes = PlayerPrefs.GetInt("101fitnessnotifminutes");
        int hours = PlayerPrefs.GetInt("101fitnessnotifhours");
        // Current hour and minute are read as 24-hour integers.
        string temphour = System.DateTime.Now.ToString("HH", System.Globalization.CultureInfo.InvariantCulture);
        string tempmin = System.DateTime.Now.ToString("mm", System.Globalization.CultureInfo.InvariantCulture);
        int hoursnow = int.Parse(temphour);
        int minsnow = int.Parse(tempmin);
        // Moves the target to tomorrow once its hour has passed, then borrows an hour so the
        // minute difference is not negative. For a 21:00 target at 22:30, hours becomes 45, then
        // 44 with minutes 60, so sec = 3600*22 + 60*30 = 81000.
        if (hours < hoursnow) {
            hours = hours + 24;
        }
        if (hours != hoursnow) {
            if (minutes < minsnow) {
                minutes = minutes + 60;
                hours--;
            }
        }
        // The same hour with the target minute reached means today's slot is gone: at exactly
        // 21:00 for 21:00, sec = 86400. For 21:00 at 20:15, the borrow gives hours 20 and minutes
        // 60, so the else branch gives 60*45 = 2700.
        if (hours == hoursnow && minutes <= minsnow)
        {
            sec = 24 * 60 * 60 + 60 * (minutes - minsnow);
        }
        else
        {
            sec = 3600 * (hours - hoursnow) + 60 * (minutes - minsnow);
        }

        // A full cancellation runs once per install, recorded by a flag key.
        if (!PlayerPrefs.HasKey("101fitnessremovenotifallversion2")) {
            UTNotifications.Manager.Instance.CancelAllNotifications();
            PlayerPrefs.SetInt("101fitnessremovenotifallversion2", 1);
        }
        // Cancels ids 1 to 12 on every run, so scheduling replaces earlier notifications instead
        // of adding copies, and turning notifications off leaves none pending.
        for (int c = 1;c < 13;c++)
        {
            UTNotifications.Manager.Instance.CancelNotification(c);
        }
        // Any value other than 1, including a missing key read as 0, leaves nothing scheduled.
        if (PlayerPrefs.GetInt("101fitnessnotif") != 1)
        {
            yield break;
        }


        _MyLocalizedString = "notif/notif0";
        // Each call uses the running total sec, so a notification's delay is the sum of all
        // earlier gaps; the localized term converts to the current language's text.
        UTNotifications.Manager.Instance.ScheduleNotification(sec, "101 Fitness", _MyLocalizedString, 1);
        sec = sec + 24 * 60 * 60;
        _MyLocalizedString = "notif/notif1";
        // With int bounds the upper limit is excluded, giving 0 or 1, so notification 2 uses one
        // of two texts with equal odds.
        int nbrrandom = Random.Range(0, 2);
        if (nbrrandom == 0)
        {
            _MyLocalizedString = "notif/notif1bis";
        }
        UTNotifications.Manager.Instance.ScheduleNotification(sec, "101 Fitness", _MyLocalizedString, 2);
        sec = sec + 24 * 60 * 60;
        _MyLocalizedString = "notif/notif2";
        UTNotifications.Manager.Instance.ScheduleNotification(sec, "101 Fitness", _MyLocalizedString, 3);
        sec = sec + 24 * 60 * 60;
        _MyLocalizedString = "notif/notif3";
        UTNotifications.Manager.Instance.ScheduleNotification(sec, "101 Fitness", _MyLocalizedString, 4);
        sec = sec + 24 * 60 * 60;
        _MyLocalizedString = "notif/notif4";
        UTNotifications.Manager.Instance.ScheduleNotification(sec, "101 Fitness", _MyLocalizedString, 5);
        sec = sec + 24 * 60 * 60;
        _MyLocalizedString = "notif/notif5";
        UTNotifications.Manager.Instance.ScheduleNotification(sec, "101 Fitness", _MyLocalizedString, 6);
        sec = sec + 24 * 60 * 60;
        _MyLocalizedString = "notif/notif6";
        UTNotifications.Manager.Instance.ScheduleNotification(sec, "101 Fitness", _MyLocalizedString, 7);
        // From here the gaps widen: three days before each of ids 8, 9 and 10.
        sec = sec + 24 * 60 * 60 * 3;
        _MyLocalizedString = "notif/notif7";
        UTNotifications.Manager.Instance.ScheduleNotification(sec, "101 Fitness", _MyLocalizedString, 8);
        sec = sec + 24 * 60 * 60 * 3;
        _MyLocalizedString = "notif/notif8";
        UTNotifications.Manager.Instance.ScheduleNotification(sec, "101 Fitness", _MyLocalizedString, 9);
        sec = sec + 24 * 60 * 60 * 3;
        _MyLocalizedString = "notif/notif9";
        UTNotifications.Manager.Instance.ScheduleNotification(sec, "101 Fitness", _MyLocalizedString, 10);
        sec = sec + 24 * 60 * 60 * 5;
        _MyLocalizedString = "notif/notif10";
        UTNotifications.Manager.Instance.ScheduleNotification(sec, "101 Fitness", _MyLocalizedString, 11);
        // The final ten-day gap puts id 12 thirty days after id 1 (6 + 9 + 5 + 10 days).
        sec = sec + 24 * 60 * 60 * 10;
        _MyLocalizedString = "notif/notif11";
        UTNotifications.Manager.Instance.ScheduleNotification(sec, "101 Fitness", _MyLocalizedString, 12);
    }

}
