// calendar, notifications, settings, user info and picture
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class settingstests : app
{
    /// <summary>
    /// Builds the clone name from a 1-based day number, so day(3) looks up "calendarday(Clone)[2]".
    /// </summary>
    static manageentrycalendar day(int n) { return get<manageentrycalendar>("calendarday(Clone)[" + (n - 1) + "]"); }

    [Fact]
    public void the_calendar_marks_done_days_and_schedules_only_a_valid_reminder()
    {
        guest();
        // The done key follows the pattern over<day>/<month>/<year> that a finished session
        // writes, so the next line marks day 3 of the previous month as done.
        DateTime last = DateTime.Now.AddMonths(-1), next = DateTime.Now.AddMonths(1);
        PlayerPrefs.SetInt("101fitnessover3/" + last.Month + "/" + last.Year, 1);
        // Tab 2 opens the settings screen, and clickprevious moves the calendar back one month, to
        // the month that holds the marked day.
        run("tap menumanager changetab 2", "wait 1", "tap screensettings clickcalendar", "wait 1", "tap Canvascalendar(Clone) clickprevious");
        var cal = get<managecalendar>("Canvascalendar(Clone)");
        // The marked past day takes colbefore, while the unmarked day after it stays colnull.
        Assert.Equal(cal.colbefore, day(3).img.color);
        Assert.Equal(cal.colnull, day(4).img.color);
        // Two clicknext taps from the previous month reach next month, and index 9 opens day 10;
        // an hour of 25 is typed to test the range check.
        run("tap Canvascalendar(Clone) clicknext", "tap Canvascalendar(Clone) clicknext", "tap calendarday(Clone)[9] goclick",
            "type InputFieldhour 25", "tap Canvascalendar(Clone) changeremind");
        // An out-of-range hour leaves the confirm button disabled, so no reminder can be saved
        // from it.
        Assert.False(get<Button>("btnokremind").interactable);
        run("type InputFieldhour 7", "type InputFieldmin 30", "tap Canvascalendar(Clone) changeremind");
        Assert.True(get<Button>("btnokremind").interactable);
        run("tap Canvascalendar(Clone) clickremind");
        // The reminder key has the pattern rappel<day>/<month>/<year>, here day 10 of next month.
        Assert.True(PlayerPrefs.HasKey("101fitnessrappel10/" + next.Month + "/" + next.Year));
        Assert.Equal(cal.colafter, day(10).img.color);
        // Single fails if the reminder text appears on zero or several scheduled notifications, so
        // this also checks that the invalid hour scheduled nothing.
        var reminder = UTNotifications.Manager.Instance.scheduled.Values.Single(n => n.text == term("Notifreminder"));
        var at = DateTime.Now.AddSeconds(reminder.seconds);
        // The delay is turned back into a clock time and compared with 07:30 on day 10; the -2 to
        // 62 second window absorbs the seconds that pass between scheduling and this check.
        Assert.InRange((at - new DateTime(next.Year, next.Month, 10, 7, 30, 0)).TotalSeconds, -2, 62);
        run("tap Canvascalendar(Clone) clickclsoe");
        Assert.True(shown("screensettings"));
    }

    [Fact]
    public void twelve_daily_notifications_are_scheduled_from_the_chosen_hour_unless_switched_off()
    {
        guest();
        // The target is ten minutes ahead. Only hour and minute are typed, so its seconds are
        // dropped: the first notice lands 9 to 10 minutes out, hence 540 to 600 seconds below.
        var at = DateTime.Now.AddMinutes(10);
        run("tap menumanager changetab 2", "wait 1", "tap screensettings gotab 1", "wait 1", "type InputFieldhours " + at.Hour,
            "type InputFieldminutes " + at.Minute, "tap screenappsettings clicksave", "wait 5");
        var s = UTNotifications.Manager.Instance.scheduled;
        // Exactly the ids 1 to 12 must be scheduled, one per day.
        Assert.Equal(Enumerable.Range(1, 12), s.Keys);
        Assert.InRange(s[1].seconds, 540, 600);
        // Consecutive notices are exactly 86400 seconds (one day) apart.
        Assert.Equal(86400, s[2].seconds - s[1].seconds);
        Assert.Equal(term("notif/notif0"), s[1].text);
        // Each pass toggles notifications and saves: pass 0 turns them off and expects 0 after
        // restart, pass 1 turns them back on and expects 12.
        for (int on = 0; on < 2; on++)
        {
            run("tap menumanager changetab 2", "wait 1", "tap screensettings gotab 1", "wait 1", "tap screenappsettings clicknotif", "tap screenappsettings clicksave");
            restart();
            run("wait 5");
            Assert.Equal(on * 12, UTNotifications.Manager.Instance.scheduled.Count);
        }
        // A time one minute in the past, with seconds dropped, lies 60 to 120 seconds behind now,
        // so the first notice moves to tomorrow: 86400 - 120 = 86280 up to 86400 - 60 = 86340.
        at = DateTime.Now.AddMinutes(-1);
        run("tap menumanager changetab 2", "wait 1", "tap screensettings gotab 1", "wait 1", "type InputFieldhours " + at.Hour,
            "type InputFieldminutes " + at.Minute, "tap screenappsettings clicksave");
        restart();
        run("wait 5");
        Assert.InRange(UTNotifications.Manager.Instance.scheduled[1].seconds, 86280, 86340);
    }

    [Fact]
    public void settings_show_the_level_send_a_target_weight_in_range_and_reset_all()
    {
        guest();
        // 300 points must display as the Level3 term with no achievements out of 30.
        PlayerPrefs.SetInt("101fitnesspoints", 300);
        run("tap menumanager changetab 2", "wait 1");
        Assert.Equal(term("settings/Level3"), text("tmpcurlevel"));
        Assert.Equal("0 / 30", text("tmpcurachievment"));
        run("tap screensettings clicklevel", "wait 1");
        // On the level screen the image named level2 carries the highlight colour.
        Assert.Equal(get<highlightcurrentlevel>("screenlevel").colhighlight, get<Image>("level2").color);
        // An empty value and then 150 are sent; the stored target reads 65 after both.
        run("tap screensettings changeweighttarget ", "tap screensettings changeweighttarget 150");
        Assert.Equal(65f, PlayerPrefs.GetFloat("101fitnessweighttarget"));
        run("tap screensettings changeweighttarget 80", "wait 1");
        // An accepted target reaches the backend account and the label with its kg unit.
        Assert.Equal(80f, account(player).weighttarget);
        Assert.Equal("80 kg", text("tmpweighttarget"));
        // The pro key is set before the reset to check that resetall keeps it while it deletes the
        // player id and returns to login.
        PlayerPrefs.SetInt("101profitness", 1);
        run("tap screensettings resetall", "wait 1");
        Assert.Equal("login", Engine.scene);
        Assert.False(PlayerPrefs.HasKey("101fitnessidplayer"));
        Assert.True(PlayerPrefs.HasKey("101profitness"));
    }

    [Fact]
    public void sessions_marked_favorite_on_their_preview_are_counted_in_settings()
    {
        guest();
        // Sessions 5000 and 10000 are marked favorite from their previews, and the restart checks
        // that the marks persist.
        run("tap menumanager gosession 5000", "toggle togglefavorite on", "tap menumanager gosession 10000", "toggle togglefavorite on");
        restart();
        run("tap menumanager changetab 2", "wait 1");
        // Two favorites use the plural term; after one is removed the singular term is shown.
        Assert.Equal("2 " + term("settings/Sessions"), text("tmpcurfavorite"));
        run("tap menumanager gosession 5000");
        Assert.True(get<Toggle>("togglefavorite").isOn);
        // Opening session 40000 after unmarking 5000 shows its toggle off, so the preview toggle
        // reflects each session on its own.
        run("toggle togglefavorite off", "tap menumanager gosession 40000");
        Assert.False(get<Toggle>("togglefavorite").isOn);
        restart();
        run("tap menumanager changetab 2", "wait 1");
        Assert.Equal("1 " + term("settings/Session"), text("tmpcurfavorite"));
        run("tap menumanager gosession 10000", "toggle togglefavorite off");
        // Removing the last favorite deletes the favorite key entirely instead of leaving it
        // empty.
        Assert.False(PlayerPrefs.HasKey("101fitness_favorite"));
    }

    [Fact]
    public void user_info_refuses_out_of_range_values_shows_the_bmi_and_is_sent()
    {
        member();
        // Weight 300 and age 5 are refused; height 180 and weight 90 are then accepted.
        run("tap menumanager changetab 2", "wait 1", "tap screensettings gotab 0", "wait 1", "tap screenuserinfo changeweight 300",
            "tap screenuserinfo changeage 5", "tap screenuserinfo changeheight 180", "tap screenuserinfo changeweight 90");
        Assert.Equal("25", get<InputField>("inputage").text);
        // BMI = 90 / 1.80² = 27.78, shown with one decimal as 27.8.
        Assert.Equal("27.8", text("tmpbmi"));
        Assert.Equal(term("settings/bmi/3"), text("tmpbmisub"));
        // An empty age keeps 25, and a height typed with a decimal is accepted on save.
        run("type inputage ", "tap screenuserinfo changeage", "type inputheight 180.5", "tap screenuserinfo gosave", "wait 1");
        Assert.Equal(25, PlayerPrefs.GetInt("101fitnessageplayer"));
        Assert.Equal(180.5f, PlayerPrefs.GetFloat("101fitnessheight"));
        Assert.Equal(90f, PlayerPrefs.GetFloat("101fitnessweight"));
        Assert.Equal(90f, account(player).weight);
        Assert.Equal(180.5f, account(player).height);
        Assert.True(shown("settingsmain"));
    }

    [Fact]
    public void a_picture_from_the_gallery_becomes_the_profile_picture()
    {
        guest();
        string file = Path.Combine(data, "picture.png");
        // The 40×30 image written here is later handed to the gallery path.
        File.WriteAllBytes(file, png40x30);
        run("tap menumanager changetab 2", "wait 1", "tap screensettings gotab 2", "wait 1", "tap screenpicture gotakepicturecamera");
        // The camera action alone must not create the saved profile picture.
        Assert.False(File.Exists(Path.Combine(data, "pictureprofile")));
        // Engine.picture supplies the file that the gallery action returns.
        Engine.picture = file;
        run("tap screenpicture gotakepicturegallery");
        Assert.Equal(40, get<Image>("avatar").sprite.texture.width);
        Assert.Equal(40, get<Image>("imgavatar2").sprite.texture.width);
        restart();
        run("tap menumanager changetab 2", "wait 1");
        // After restart the avatar is rebuilt from the saved picture; its height of 30 shows the
        // image kept its size.
        Assert.Equal(30, get<Image>("avatar").sprite.texture.height);
    }
}
