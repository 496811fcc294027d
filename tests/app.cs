// Each test starts the app as the start (host/) does, on a fresh data folder, against the web services
// stand-in run in-process, and drives it with the start's commands.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class app : IDisposable
{
    /// <summary>
    /// One backend serves every test in the process. Tests run one at a time because Engine
    /// settings, PlayerPrefs and the culture are global.
    /// </summary>
    protected static readonly server backend = startbackend();
    protected readonly string data = Path.Combine(Path.GetTempPath(), "101fitness-" + Guid.NewGuid().ToString("N"));

    static server startbackend()
    {
        var s = new server(server.freeport());
        s.start();
        return s;
    }

    protected app()
    {
        // This resets the culture for each test, because a test may switch to fr-FR. Texts such as
        // "27.8" and "$2.30" assume invariant formatting.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Engine.datapath = data;
        Engine.baseurl = "http://127.0.0.1:" + backend.port;
        Engine.facebook = null;
        Engine.picture = null;
        // Clears the store controller left by an earlier test. If the field is renamed, GetField
        // returns null and SetValue throws.
        typeof(Purchaser).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        commands.start();
    }

    public void Dispose()
    {
        // Any engine error fails the test here. A failing assert throws before the delete, so that
        // test's data folder is left behind.
        Assert.True(Engine.errors.Count == 0, string.Join("\n", Engine.errors));
        Directory.Delete(data, true);
    }

    protected static void run(params string[] lines)
    {
        foreach (var line in lines) commands.run(line);
    }

    protected static GameObject find(string name) { return commands.find(name); }
    protected static T get<T>(string name) { return find(name).GetComponent<T>(); }
    protected static string text(string name) { return get<TextMeshProUGUI>(name).text; }
    protected static string text(GameObject parent, string name) { return child(parent, name).GetComponent<TextMeshProUGUI>().text; }
    protected static bool shown(string name) { return GameObject.Find(name) != null; }
    protected static listexo catalogue { get { return get<listexo>("listsport"); } }

    // the app started again on the same phone, or on a new one
    protected static void restart()
    {
        PlayerPrefs.Save();
        commands.start();
    }

    protected void newphone()
    {
        // The new folder is under data, so the recursive delete in Dispose removes it too.
        Engine.datapath = Path.Combine(data, "phone" + Guid.NewGuid().ToString("N"));
        commands.start();
    }

    // a child of an object, found by name
    protected static GameObject child(string parent, string name) { return child(find(parent), name); }
    protected static GameObject child(GameObject parent, string name)
    {
        var all = new System.Collections.Generic.List<Transform> { parent.transform };
        for (int i = 0; i < all.Count; i++)
        {
            // i > 0 skips the parent itself. The search is breadth-first, so the shallowest match
            // wins.
            if (all[i].gameObject.name == name && i > 0) return all[i].gameObject;
            for (int k = 0; k < all[i].childCount; k++) all.Add(all[i].GetChild(k));
        }
        throw new ArgumentException(name + " not under " + parent);
    }

    protected static string term(string key) { return I2.Loc.LocalizationManager.GetTranslation(key); }
    protected static int player { get { return PlayerPrefs.GetInt("101fitnessidplayer"); } }
    protected static int count(string name) { return System.Linq.Enumerable.Count(Engine.walk(true), o => o.name == name); }

    protected static server.account account(int id) { return backend.accounts.Find(a => a.id == id); }

    // the profile wizard with its defaults
    protected static void wizard()
    {
        run("tap panelregister clicksex true", "tap panelregister clicknextstep1", "tap panelregister clicklevel 1",
            "tap panelregister clickgoal 0", "tap panelregister clicknextstep3");
    }

    // a guest account: the way into the main scene
    protected static void guest(string name = "Alice")
    {
        wizard();
        run("type InputFieldregName " + name, "tap loginscreen registerguest", "wait 1");
    }

    protected static string member(string pass = "secret")
    {
        // Each call uses a fresh address, because the shared backend answers -1 to an email it
        // already knows.
        string email = "m" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@mail.example";
        wizard();
        run("type InputFieldregName Bob", "type InputFieldregEmail " + email, "type InputFieldregPass " + pass,
            "tap panelregister changevaluelogin", "tap loginscreen btnemail", "wait 1");
        return email;
    }

    // the header of a 40x30 PNG, all that a picture needs here
    protected static readonly byte[] png40x30 = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 0, 40, 0, 0, 0, 30, 8, 0, 0, 0, 0 };

    // a history entry of a finished session, n days ago
    protected static void history(int n, int id, int daysago, int seconds)
    {
        // Stored as "id&dd/MM/yyyy&seconds". For example, history(0, 5000, 0, 600) gives
        // "5000&<today>&600".
        PlayerPrefs.SetString("101fitness_history_" + n, id + "&" + DateTime.Now.AddDays(-daysago).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) + "&" + seconds);
    }
}
