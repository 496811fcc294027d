// browse, session, session over, explanation, my workouts
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class workouttests : app
{
    /// <summary>
    /// Returns the direct children of the named object in sibling order.
    /// </summary>
    static List<GameObject> children(string name)
    {
        var c = find(name).transform;
        return Enumerable.Range(0, c.childCount).Select(i => c.GetChild(i).gameObject).ToList();
    }

    static List<GameObject> cards() { return children("carousel"); }

    /// <summary>
    /// Index of the first card whose Toggle is on, or -1 if no card is on.
    /// </summary>
    static int current() { return cards().FindIndex(g => g.GetComponent<Toggle>() != null && g.GetComponent<Toggle>().isOn); }
    /// <summary>
    /// GetComponent returns null for cards that lack manageexoentryv2.
    /// </summary>
    static manageexoentryv2 exercise(int card) { return cards()[card].GetComponent<manageexoentryv2>(); }

    static void startsession(int id)
    {
        run("tap menumanager gosession " + id, "tap menumanager startsession", "wait 2");
    }

    /// <summary>
    /// Reads the number before " sec", allowing a closing color tag in between, e.g.
    /// "45&lt;/color&gt; sec" gives 45; with no match int.Parse gets an empty string and throws.
    /// </summary>
    static int seconds(string text) { return int.Parse(System.Text.RegularExpressions.Regex.Match(text, @"(\d+)(</color>)? sec").Groups[1].Value); }

    // a level-2 player opens the preview of a session and starts it: each step counts down what the preview said
    static void startsessionaspreviewed(int id)
    {
        // Sets coefficient 1.25 before the preview is built, so preview and session use the same
        // value.
        PlayerPrefs.SetFloat("101fitnesscoef", 1.25f);
        run("tap menumanager gosession " + id);
        // Break rows are dropped so that only exercise durations are compared.
        var steps = children("previewlist").Select(g => g.GetComponent<entryliststartsession>()).Where(e => e.tmptitle.text != term("short/break")).Select(e => seconds(e.tmptime.text)).ToList();
        run("tap menumanager startsession", "wait 2");
        var goals = cards().Select(c => c.GetComponent<manageexoentryv2>()).Where(e => e != null).Select(e => seconds(e.tmpgoal.text)).ToList();
        // The first steps.Count card goals must equal the preview durations in order; later cards
        // are not compared.
        Assert.Equal(steps, goals.Take(steps.Count));
    }

    [Fact]
    public void a_program_lists_its_days_done_next_and_locked()
    {
        guest();
        // The recorded history marks day 0 of the program as done.
        history(0, 10000, 1, 900);
        run("tap screenworkout clickbanner 1", "wait 1", "tap screenworkout clickprogram 0", "wait 6");
        Assert.Equal(75, GameObject.FindGameObjectsWithTag("listprogramentry").Length);
        // Day 0 shows as validated, and day 1 is both next and locked; day 2 is not next.
        Assert.True(child("entryprogram(Clone)[0]", "objvalidate").activeSelf);
        Assert.True(child("entryprogram(Clone)[1]", "objnext").activeSelf);
        Assert.True(child("entryprogram(Clone)[1]", "objlock").activeSelf);
        Assert.False(child("entryprogram(Clone)[2]", "objnext").activeSelf);
        // Tapping the locked day opens the pro offer instead of the preview.
        run("tap entryprogram(Clone)[1] gogo", "wait 1");
        Assert.True(shown("Canvasgopro(Clone)"));
        Assert.False(shown("screenpreview"));
        run("tap entryprogram(Clone)[0] gogo");
        Assert.Equal("Lose weight 1", text("previewtitle"));
    }

    [Fact]
    public void a_session_goes_through_warm_up_rounds_breaks_and_stretching_to_its_end()
    {
        guest();
        startsessionaspreviewed(5000);
        Assert.True(shown("warmup"));
        Assert.Equal(0, current());
        // This session has two break clones at the start.
        Assert.Equal(2, count("break(Clone)"));
        // The image of the first exercise must already be downloaded into the data folder.
        Assert.True(File.Exists(Path.Combine(data, "img" + catalogue.listexercices[1].img)));
        run("wait 35");
        Assert.Equal(1, current());
        run("tap Canvassession(Clone) skipwarmup", "wait 1");
        Assert.False(shown("warmup"));
        // Waits at most 60 × 30 seconds for stretching, stopping as soon as it shows; no break
        // clones remain by then.
        for (int i = 0; i < 60 && !shown("stretching"); i++) run("wait 30");
        Assert.Equal(0, count("break(Clone)"));
        for (int i = 0; i < 30 && !shown("bannerover(Clone)"); i++) run("wait 30");
        run("wait 60", "tap bannerover(Clone) clickover");
        Assert.True(shown("panelover"));
        // All 24 exercises count as done.
        Assert.Equal("24 / 24", text("tmpexos"));
        // The last tracker sent must name this player and session 5000 and be flagged as over.
        var tracker = backend.trackers.Last();
        Assert.Equal(player.ToString(), tracker.idp);
        Assert.Equal("5000", tracker.ids);
        Assert.True(tracker.over);
    }

    [Fact]
    public void a_session_starts_without_its_images_and_loads_them_once_the_server_answers()
    {
        guest();
        string online = Engine.baseurl;
        // With the base URL on another local port the session must still start without the block
        // overlay and without image files.
        Engine.baseurl = "http://127.0.0.1:" + server.freeport();
        startsession(5000);
        Assert.False(shown("block"));
        Assert.Empty(Directory.GetFiles(data, "img*"));
        Engine.baseurl = online;
        run("tap Canvassession(Clone) skipwarmup", "wait 1");
        // Restoring the URL and moving on must download the images.
        Assert.NotEmpty(Directory.GetFiles(data, "img*"));
    }

    [Fact]
    public void a_hiit_session_counts_twenty_seconds_a_step_as_its_preview_says()
    {
        guest();
        startsessionaspreviewed(40000);
        // The HIIT session carries seven break clones.
        Assert.Equal(7, count("break(Clone)"));
    }

    [Fact]
    public void pause_stops_the_clock_and_a_session_quit_starts_again_from_zero()
    {
        guest();
        // The stretching list is kept so that a later check can show the session did not change
        // the catalogue.
        string stretching = catalogue.getsessionbyid(5000).liststrech;
        startsession(5000);
        run("wait 20", "tap Canvassession(Clone) startpause", "wait 1");
        string clock = text("tmptimer");
        float done = exercise(current()).timetot;
        run("wait 10");
        // While paused, both the clock text and the card's elapsed time stay frozen for 10
        // seconds.
        Assert.Equal(clock, text("tmptimer"));
        Assert.Equal(done, exercise(current()).timetot);
        run("tap Canvassession(Clone) unpause", "wait 5");
        Assert.NotEqual(clock, text("tmptimer"));
        // The running session has saved its time under savetimeid0.
        Assert.True(PlayerPrefs.HasKey("101fitnesssavetimeid0"));
        run("tap Canvassession(Clone) askquit", "tap Canvassession(Clone) quitsession", "wait 1");
        // After quitting, timeScale is back to 1 and the backup session id is removed, so a new
        // start begins at 0.
        Assert.Equal(1f, Time.timeScale);
        Assert.False(shown("Canvassession(Clone)"));
        Assert.False(PlayerPrefs.HasKey("101fitnessbackupsessionid"));
        startsession(5000);
        Assert.Equal(0f, exercise(0).timetot);
        Assert.Equal(stretching, catalogue.getsessionbyid(5000).liststrech);
    }

    [Fact]
    public void an_interrupted_session_resumes_at_the_exercise_it_stopped_at()
    {
        guest();
        startsession(5000);
        run("tap Canvassession(Clone) skipwarmup", "wait 100");
        int at = current();
        int saved = (int)exercise(at).timetot;
        // After 100 seconds past the warm-up the session is beyond card 6.
        Assert.True(at > 6);
        restart();
        run("wait 2");
        // After restart the session resumes on the same card, skips the warm-up and keeps the
        // whole seconds elapsed.
        Assert.Equal(at, current());
        Assert.False(shown("warmup"));
        Assert.Equal(saved, (int)exercise(at).timetot);
        Assert.Equal(catalogue.getsessionbyid(5000).title, text("tmpsessiontitle"));
    }

    [Fact]
    public void session_over_saves_history_calendar_points_and_unlocks_achievements()
    {
        guest();
        startsession(5000);
        run("tap Canvassession(Clone) skipwarmup", "wait 100", "tap Canvassession(Clone) skipstretching");
        Assert.True(shown("panelover"));
        string entry = PlayerPrefs.GetString("101fitness_history_0");
        var parts = entry.Split('&');
        DateTime now = DateTime.Now;
        Assert.Equal("5000", parts[0]);
        // The date is written in dd/MM/yyyy regardless of culture.
        Assert.Equal(now.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture), parts[1]);
        int seconds = int.Parse(parts[2]);
        Assert.InRange(seconds, 95, 110);
        // Points are 10 plus whole minutes, e.g. 100 seconds gives 10 + 1 = 11.
        Assert.Equal(10 + seconds / 60, PlayerPrefs.GetInt("101fitnesspoints"));
        // The calendar done key for today uses the same over<day>/<month>/<year> pattern as the
        // calendar test.
        Assert.True(PlayerPrefs.HasKey("101fitnessover" + now.Day + "/" + now.Month + "/" + now.Year));
        run("wait 1");
        // The entry reaches the server exactly once.
        Assert.Equal(new[] { entry }, account(player).history);
        var unlocked = Engine.walk(true).Where(o => o.name == "Canvasunlock(Clone)").Select(o => text(o, "tmpachiv")).ToList();
        // Two unlock canvases appear, for days-in-a-row and sessions-over, in that order.
        Assert.Equal(new[] { term("settings/achievment/daysrow/0"), term("settings/achievment/sessionover/0") }, unlocked);
        run("tap Canvasunlock(Clone) clickshare", "wait 1", "tap Canvasunlock(Clone) clickquit");
        // Sharing and closing one unlock leaves the other.
        Assert.Equal(1, count("Canvasunlock(Clone)"));
        run("tap panelover goback", "wait 1");
        Assert.Equal("main", Engine.scene);
        Assert.Equal(catalogue.getsessionbyid(5000).title, text(find("entryhistory(Clone)"), "tmptitle"));
    }

    [Fact]
    public void an_explanation_stops_the_running_exercise_until_it_is_closed()
    {
        guest();
        // The second preview row explains listexercices[4].
        run("tap menumanager gosession 5000", "tap entrypreview(Clone)[1] clickexplanation");
        Assert.Equal(catalogue.listexercices[4].title, text("explanationtitle"));
        // After 16 seconds the first card is running, and its explanation shows listexercices[1].
        run("tap menumanager closeexplanation", "tap menumanager startsession", "wait 16", "tap exercise(Clone)[0] clickexpla", "wait 1");
        var first = exercise(0);
        float done = first.timetot;
        Assert.True(done > 0);
        Assert.Equal(catalogue.listexercices[1].title, text("explanationtitle"));
        run("wait 3");
        // The elapsed time stays frozen while the explanation is open and grows again after it is
        // closed; no endexplanation key is left behind.
        Assert.Equal(done, first.timetot);
        run("tap menumanager closeexplanation", "wait 2");
        Assert.True(first.timetot > done);
        Assert.False(PlayerPrefs.HasKey("endexplanation"));
    }

    [Fact]
    public void a_custom_workout_needs_three_exercises_and_is_renamed_edited_started_and_deleted()
    {
        guest();
        run("tap screenworkout clickbanner 2", "wait 1");
        Assert.True(shown("empty"));
        // Two exercises are not enough: gocreate2 saves nothing.
        run("tap Canvasmyprogram(Clone) gocreate", "wait 1", "toggle entrycreateexo(Clone)[0] on", "toggle entrycreateexo(Clone)[1] on",
            "tap Canvasmyprogram(Clone) gocreate2");
        Assert.False(PlayerPrefs.HasKey("101fitnesscreatemyworkout0"));
        run("type InputFieldmyworkout Morning", "toggle entrycreateexo(Clone)[2] on", "tap Canvasmyprogram(Clone) gocreate2", "wait 1");
        // The third exercise allows saving; the workout is stored as comma-separated exercise ids.
        Assert.Equal("24,25,26", PlayerPrefs.GetString("101fitnesscreatemyworkoutexo0"));
        Assert.Equal("Morning", text("previewtitle"));
        // Renaming the list entry changes the title that its preview shows.
        run("tap entrymyworkout(Clone) changename Evening", "tap entrymyworkout(Clone) gogo");
        Assert.Equal("Evening", text("previewtitle"));
        run("tap menumanager gocreate", "wait 1", "tap Canvasmyprogram(Clone) editlist 0", "wait 1");
        // Editing reopens the picker with the saved exercises already selected, and a fourth is
        // added.
        Assert.True(get<Toggle>("entrycreateexo(Clone)[2]").isOn);
        run("toggle entrycreateexo(Clone)[3] on", "tap Canvasmyprogram(Clone) gocreate2", "tap menumanager startsession", "wait 2");
        Assert.Equal("24,25,26,27", PlayerPrefs.GetString("101fitnesscreatemyworkoutexo0"));
        Assert.Equal("Evening", text("tmpsessiontitle"));
        // The started custom session builds twelve bar clones.
        Assert.Equal(3 * 4, Engine.walk(false).Count(o => o.name == "bar(Clone)"));
        // A second workout is created, then entry 0 is deleted, leaving one.
        run("tap Canvassession(Clone) quitsession", "wait 1", "tap screenworkout clickbanner 2", "wait 1", "tap Canvasmyprogram(Clone) gocreate", "wait 1",
            "toggle entrycreateexo(Clone)[5] on", "toggle entrycreateexo(Clone)[6] on", "toggle entrycreateexo(Clone)[7] on", "type InputFieldmyworkout Cardio",
            "tap Canvasmyprogram(Clone) gocreate2", "wait 1", "tap screenworkout clickbanner 2", "wait 1", "tap entrymyworkout(Clone)[0] deleteit", "wait 1");
        Assert.Equal(1, count("entrymyworkout(Clone)"));
        restart();
        run("tap screenworkout clickbanner 2", "wait 1");
        // After restart the remaining workout is the second one, so the deletion persisted and
        // removed the first.
        Assert.Equal("Cardio", text(find("entrymyworkout(Clone)"), "tmptitle"));
        run("tap entrymyworkout(Clone) gogo", "tap menumanager startsession", "wait 2");
        Assert.Equal("Cardio", text("tmpsessiontitle"));
    }
}
