// The app's scenes "boot", "login" and "main", built in code as the Unity editor would have saved them:
// the objects each screen's code uses, the names it finds, the tags, the prefabs and the array lengths.
// Any reference left unset is given a new child object named after the field (fill).
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Each builder creates its objects and sets the scripts' fields by hand, then calls done. The
/// builders share the prefabs list, which done empties.
/// </summary>
public static class scenes
{
    /// <summary>
    /// Holds the prefabs made since the last done, so that done can fill each prefab's whole
    /// subtree and then clear the list for the next builder.
    /// </summary>
    static readonly List<GameObject> prefabs = new List<GameObject>();

    public static void register()
    {
        // These are the names that Engine.load takes; each one maps to its builder method below.
        Engine.register("boot", boot);
        Engine.register("login", login);
        Engine.register("main", main);
        // The purchasing price table gets a display price for each product id. Assigning by index
        // replaces an entry that already exists.
        var prices = UnityEngine.Purchasing.UnityPurchasing.prices;
        prices["101fitnessonemonthsubscription"] = "$9.99";
        prices["101fitnesstwomonthsubscription"] = "$19.99";
        prices["101fitnessoneyearsubscription"] = "$49.99";
        prices["fitness101protwomonths"] = "$4.99";
        prices["101fitness12monthstrial"] = "$39.99";
        prices["101fitnessdiscover"] = "$29.99";
        prices["101fitness1week3monthpromo"] = "$14.99";
    }

    // ---- helpers
    static GameObject obj(string name, GameObject parent = null, bool active = true)
    {
        // The parent is set before the active flag is applied, so an object built with active
        // false joins its parent's hierarchy already inactive.
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        go.SetActive(active);
        return go;
    }

    static T add<T>(string name, GameObject parent, bool active = true) where T : Component
    {
        // Each component gets its own new child object, named as given.
        return obj(name, parent, active).AddComponent<T>();
    }

    static GameObject prefab(string name, string tag = "Untagged")
    {
        // Engine.prefab wraps the new object, the tag is set on the object it returns, and the
        // prefab is recorded so done can fill its references.
        var go = Engine.prefab(new GameObject(name));
        go.tag = tag;
        prefabs.Add(go);
        return go;
    }

    // a static text of the screen
    static GameObject label(string name, GameObject parent, string text, bool active = true)
    {
        // The text is fixed at build time; active false lets a message label start hidden.
        var go = obj(name, parent, active);
        go.AddComponent<TextMeshProUGUI>().text = text;
        return go;
    }

    // the texts a script shows, placed under the screen that holds them
    static void texts(MonoBehaviour script, GameObject parent, params string[] fields)
    {
        // Each name gets a text child and is written through set, so each name must match a field
        // of the script exactly. An unknown name makes GetField return null and set throw.
        foreach (var f in fields) set(script, f, add<TextMeshProUGUI>(f, parent));
    }

    /// <summary>
    /// The sprite is loaded from resources by name, and nothing here checks that it was found.
    /// </summary>
    static Sprite sprite(string name) { return Resources.Load<Sprite>(name); }

    static T[] many<T>(string name, GameObject parent, int n, bool active = true) where T : Component
    {
        var a = new T[n];
        // The index is appended to the name. For example, ("imgrecipe", 4) gives imgrecipe0 to
        // imgrecipe3.
        for (int i = 0; i < n; i++) a[i] = add<T>(name + i, parent, active);
        return a;
    }

    static GameObject[] objs(string name, GameObject parent, int n)
    {
        var a = new GameObject[n];
        for (int i = 0; i < n; i++) a[i] = obj(name + i, parent);
        return a;
    }

    static void done()
    {
        // Scene objects are filled first, then every recorded prefab with all its descendants.
        // Clearing the list afterwards stops the next scene's done from filling these prefabs
        // again.
        foreach (var root in Engine.walk(false)) fill(root);
        foreach (var p in prefabs) fillall(p);
        prefabs.Clear();
    }

    static void fillall(GameObject go)
    {
        // Because fill runs before the loop and childCount is read on each pass, the children that
        // fill has just made are visited too. They hold no app scripts, so filling them adds
        // nothing.
        fill(go);
        for (int i = 0; i < go.transform.childCount; i++) fillall(go.transform.GetChild(i).gameObject);
    }

    // unset references of the app's scripts: a child object named after the field, a blank sprite or clip
    static void fill(GameObject go)
    {
        // The app's own scripts are recognised by sharing an assembly with listexo.
        var app = typeof(listexo).Assembly;
        foreach (var c in go.GetComponents<MonoBehaviour>())
        {
            if (c.GetType().Assembly != app) continue;
            foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                // Only public fields and private fields marked SerializeField are filled, the same
                // fields that Unity serializes.
                if (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                // A single reference is filled only when it is null and its type is an engine or
                // library Object. A field typed as one of the app's own scripts stays null.
                var t = f.FieldType;
                // A null array becomes an empty one, so nothing is filled; the builders must set
                // array lengths themselves. For example, an array field "imgs" of length 5 that is
                // all null gets children imgs0 to imgs4.
                if (t.IsArray && typeof(Object).IsAssignableFrom(t.GetElementType()))
                {
                    var a = (Array)f.GetValue(c) ?? Array.CreateInstance(t.GetElementType(), 0);
                    for (int i = 0; i < a.Length; i++) if (a.GetValue(i) == null) a.SetValue(make(t.GetElementType(), f.Name + i, go), i);
                    // Writing the array back matters when the field was null and now holds the new
                    // empty array.
                    f.SetValue(c, a);
                }
                else if (typeof(Object).IsAssignableFrom(t) && t.Assembly != app && (Object)f.GetValue(c) == null)
                    f.SetValue(c, make(t, f.Name, go));
            }
        }
    }

    /// <summary>
    /// A Sprite or an AudioClip makes no child object. Any other type gets a child named after the
    /// field, which is returned as the GameObject itself, as its transform, or with a new component
    /// of that type added.
    /// </summary>
    static object make(Type t, string name, GameObject parent)
    {
        if (t == typeof(Sprite)) return sprite(name);
        if (t == typeof(AudioClip)) return new AudioClip { name = name };
        var child = obj(name, parent);
        if (t == typeof(GameObject)) return child;
        if (typeof(Transform).IsAssignableFrom(t)) return child.transform;
        return child.AddComponent(t);
    }

    // ---- boot: the catalogue and the canvas
    static void boot()
    {
        // The boot scene holds only the listexo object and an empty Canvas.
        obj("listsport").AddComponent<listexo>();
        obj("Canvas");
        done();
    }

    // ---- login: register wizard, account creation, login
    static void login()
    {
        var canvas = obj("Canvas");
        var background = add<Image>("background", canvas);
        background.sprite = sprite("background");
        background.gameObject.AddComponent<resizebackground>();

        // The register panel and its four wizard panels all start inactive. The order of the
        // panels array is sex, level, goal, account, and panellevel gets no children here.
        var register = obj("panelregister", canvas, false);
        var wizard = register.AddComponent<manageregisterformv2>();
        wizard.panels = new[] { obj("panelsex", register, false), obj("panellevel", register, false), obj("panelgoal", register, false), obj("panelaccount", register, false) };
        wizard.imgmale = add<Image>("btnmale", wizard.panels[0]);
        wizard.imgfemale = add<Image>("btnfemale", wizard.panels[0]);
        wizard.objhighlightsex = obj("highlightsex", wizard.panels[0], false);
        // Each field gets a range and a start value through the field helper; for age these are 13
        // to 99, starting at 25.
        wizard.fieldage = field("fieldage", wizard.panels[0], 13, 99, 25);
        wizard.fieldweight = field("fieldweight", wizard.panels[0], 30, 250, 70);
        wizard.fieldheight = field("fieldheight", wizard.panels[0], 100, 250, 170);
        wizard.btn1 = add<Button>("btnnext1", wizard.panels[0]);
        // The next buttons and the register button start disabled.
        wizard.btn1.interactable = false;
        // The goal images are made by name only and are not assigned to any wizard field.
        for (int i = 0; i < 3; i++) add<Image>("Buttongoal" + i, wizard.panels[2]);
        wizard.fieldtarget = field("fieldtarget", wizard.panels[2], 35, 150, 65);
        wizard.btn3 = add<Button>("btnnext3", wizard.panels[2]);
        wizard.btn3.interactable = false;
        var name = add<InputField>("InputFieldregName", wizard.panels[3]);
        add<InputField>("InputFieldregEmail", wizard.panels[3]);
        add<InputField>("InputFieldregPass", wizard.panels[3]);
        wizard.btnlogin = add<Button>("btnregister", wizard.panels[3]);
        wizard.btnlogin.interactable = false;
        wizard.colon = new Color(1f, 0.25f, 0.24f);

        var screen = obj("loginscreen", canvas).AddComponent<Facebook.Unity.Example.loginscreen>();
        screen.objpanel1 = register;
        screen.objwait = label("wait", canvas, "Please wait", false);
        screen.objalreadyexist = label("alreadyexist", canvas, "This email already has an account", false);
        screen.objnofbaccount = label("nofbaccount", canvas, "No account for this Facebook login", false);
        // debugline is a prefab with a text component on its root.
        screen.objprefab = prefab("debugline");
        screen.objprefab.AddComponent<TextMeshProUGUI>();
        screen.objparent = obj("debugger", canvas);
        screen.rectdebugger = (RectTransform)screen.objparent.transform;
        // The zero scale makes visible() hide the debugger and everything under it from show,
        // while it stays active.
        screen.rectdebugger.localScale = new Vector3(0f, 0f, 0f);
        screen.imgname = name.gameObject.AddComponent<Image>();

        // Login panel: the carousel holds two toggles with page 1 on. The email field, the
        // password field and the login button are children of the page 2 toggle, and the login
        // button starts disabled.
        var panel = obj("panellogin", canvas, false);
        var log = panel.AddComponent<managelogin>();
        log.objme = panel;
        log.objerror = label("loginerror", panel, "Wrong email or password", false);
        log.objcaroussel = obj("carousellogin", panel);
        log.objcaroussel.AddComponent<AsPerSpec.CarouselToggler>();
        log.tog1 = add<Toggle>("loginpage1", log.objcaroussel);
        log.tog1.isOn = true;
        log.tog2 = add<Toggle>("loginpage2", log.objcaroussel);
        log.inputmail = add<InputField>("InputFieldloginEmail", log.tog2.gameObject);
        log.inputpass = add<InputField>("InputFieldloginPass", log.tog2.gameObject);
        log.btnlogin = add<Button>("btnlogin", log.tog2.gameObject);
        log.btnlogin.interactable = false;
        done();
    }

    /// <summary>
    /// manageuporless sits on the same object as the field it controls. For example, fieldtarget
    /// gets a range of 35 to 150, starting at 65.
    /// </summary>
    static InputField field(string name, GameObject parent, int min, int max, int start)
    {
        var f = add<InputField>(name, parent);
        var upless = f.gameObject.AddComponent<manageuporless>();
        upless.field = f;
        upless.imin = min;
        upless.imax = max;
        upless.istart = start;
        return f;
    }

    // ---- main: the three tabs, the popups and the session
    static void main()
    {
        var canvas = obj("Canvas");
        var menu = obj("menumanager", canvas).AddComponent<menumanager>();
        obj("Purchaser", canvas).AddComponent<Purchaser>().objwait = obj("purchasewait", canvas, false);
        obj("notification", canvas).AddComponent<notification>();
        // As in login, the zero scale keeps this debugger out of show's output.
        obj("debugger", canvas).transform.localScale = new Vector3(0f, 0f, 0f);
        // The tab order is workouts, nutrition, settings. Of the three screens, only screenworkout
        // is built active.
        menu.objtabs = new[] { workouts(canvas), nutrition(canvas), settings(canvas, menu) };

        menu.objpreview = obj("screenpreview", canvas, false);
        menu.tmppreview = add<TextMeshProUGUI>("previewtitle", menu.objpreview);
        menu.objparentpreview = obj("previewlist", menu.objpreview);
        menu.togglefavorite = add<Toggle>("togglefavorite", menu.objpreview);
        // The listener is added at build time and calls menu.clickfavorite each time the toggle's
        // value changes.
        menu.togglefavorite.onValueChanged.AddListener(menu.clickfavorite);
        menu.prefabpreview = prefab("entrypreview");
        var entry = menu.prefabpreview.AddComponent<entryliststartsession>();
        entry.objbtnexpla = obj("btnexpla", menu.prefabpreview);
        // The four icons are ordered warmup, exercise, stretching, break.
        entry.spr = new[] { sprite("iconwarmup"), sprite("iconexercise"), sprite("iconstretching"), sprite("iconbreak") };

        menu.objexplanation = obj("screenexplanation", canvas, false);
        menu.tmpexplanation = add<TextMeshProUGUI>("explanationtitle", menu.objexplanation);
        menu.videoexplanation = add<MediaPlayerCtrl>("explanationvideo", menu.objexplanation);
        menu.objterms = obj("screenterms", canvas, false);
        add<TextMeshProUGUI>("terms", menu.objterms).text = "http://www.website.example/terms";

        menu.prefabgopro = gopro();
        menu.prefabbigoffer = popup<managebigoffer>("Canvasbigoffer");
        menu.prefabclosepaiement = popup<managepopclosepaiement>("Canvasclosepaiement");
        menu.prefabrateus = popup<poprateus>("Canvasrateus");
        menu.prefabquestion = question();
        menu.prefabsession = session();
        menu.prefabmyprogram = myprogram();
        menu.prefabcalendar = calendar();
        // Like every prefab built in main, this one is filled by the done call below.
        menu.prefabhistory = prefab("entryhistory");
        menu.prefabhistory.AddComponent<entryprogramdone>();
        done();
    }

    // a popup prefab whose script closes it through objme
    static GameObject popup<T>(string name) where T : MonoBehaviour
    {
        // GetField with only a name finds public fields alone. A T with no public objme gets null
        // here, and SetValue then throws; otherwise objme points at the prefab's root.
        var p = prefab(name);
        typeof(T).GetField("objme").SetValue(p.AddComponent<T>(), p);
        return p;
    }

    static GameObject workouts(GameObject canvas)
    {
        var screen = obj("screenworkout", canvas);
        var menu = screen.AddComponent<managemenuworkout>();
        menu.screen0 = obj("screen0", screen);
        // objs gives banner0 to banner2, program0 to program3 and workout0 to workout3 under their
        // screens.
        menu.objsscreen0 = objs("banner", menu.screen0, 3);
        add<TextMeshProUGUI>("mygoal", menu.screen0).gameObject.AddComponent<shownameprogram>();
        menu.objprogram = obj("screenprograms", screen);
        menu.objsprogram = objs("program", menu.objprogram, 4);
        menu.objworkout = obj("screenworkouts", screen);
        menu.objsworkout = objs("workout", menu.objworkout, 4);
        menu.objprogramlist = obj("screenprogramlist", screen, false);
        menu.objparent = obj("programlist", menu.objprogramlist);
        // The program entry prefab carries the tag "listprogramentry". Its done, next and locked
        // labels are children that start active.
        menu.objprefab = prefab("entryprogram", "listprogramentry");
        menu.objprefab.AddComponent<Image>();
        var day = menu.objprefab.AddComponent<managesessionprogramentry>();
        day.coltmpon = new Color(0.96f, 0.25f, 0.24f);
        day.objvalidate = label("objvalidate", menu.objprefab, "done");
        day.objnext = label("objnext", menu.objprefab, "next");
        day.objlock = label("objlock", menu.objprefab, "locked");
        return screen;
    }

    static GameObject nutrition(GameObject canvas)
    {
        // The nutrition screen starts inactive, so its active children, such as screencalorie,
        // stay inactive in the hierarchy until it is shown.
        var screen = obj("screennutrition", canvas, false);
        var nutri = screen.AddComponent<managenutri>();
        nutri.objme = screen;
        nutri.objparent = obj("recipelist", screen);
        nutri.objprefab = prefab("entryrecipe", "listrecipetitle");
        nutri.objprefab.AddComponent<manageentryrecipe>().coloron = new Color(0.3f, 0.8f, 0.4f);
        nutri.objshowrecipe = obj("screenrecipe", screen, false);
        nutri.imgrecipe = add<Image>("imgrecipe", nutri.objshowrecipe);
        nutri.imgrecipe.gameObject.AddComponent<resizeimage>().rectcontent = (RectTransform)nutri.objshowrecipe.transform;
        nutri.togsaved = add<Toggle>("togsaved", nutri.objshowrecipe);
        // These six texts are reached by field name through reflection, under the recipe screen.
        texts(nutri, nutri.objshowrecipe, "tmptitlerecipe", "tmpdescrrecipe", "tmpminute", "tmpperson", "tmpingredient", "tmpstep");
        nutri.tmpcal = add<TextMeshProUGUI>("infobar", nutri.objshowrecipe);
        nutri.tmpcal.gameObject.AddComponent<resizebarinfonutrition>().rectcontent = (RectTransform)nutri.objshowrecipe.transform;

        // The 30-day plan screen points back to the nutrition screen through objmanager.
        var plan = obj("screen30days", screen, false);
        nutri.objprogram = plan;
        var days = plan.AddComponent<managenutriprogram>();
        days.objmanager = screen;
        days.objparent = obj("daylist", plan);
        days.objprefab = prefab("entryday");
        var day = days.objprefab.AddComponent<nutritionentryday>();
        day.sprbanner = new[] { sprite("banner0"), sprite("banner1"), sprite("banner2"), sprite("banner3") };
        day.colgreen = new Color(0.3f, 0.8f, 0.4f);
        day.objblur = label("objblur", days.objprefab, "to do");
        days.objscreenday = obj("screenday", plan, false);
        // The images are named imgrecipe0 to imgrecipe3, and only the first gets resizeimagehandw.
        days.imgsrecipe = many<Image>("imgrecipe", days.objscreenday, 4);
        days.imgsrecipe[0].gameObject.AddComponent<resizeimagehandw>().rectcontent = (RectTransform)days.objscreenday.transform;
        days.tmptitlerecipe = many<TextMeshProUGUI>("titlerecipe", days.objscreenday, 4);
        days.tog = add<Toggle>("togdaydone", days.objscreenday);
        texts(days, days.objscreenday, "tmpdaynbr");

        var search = obj("screencalorie", screen).AddComponent<managesearchcalorie>();
        search.objparent = obj("calorielist", search.gameObject);
        // The calorie entry prefab carries the tag "calorielist".
        search.objprefab = prefab("entrycalorie", "calorielist");
        search.objprefab.AddComponent<entrycalorieinfo>();
        add<InputField>("InputFieldsearch", search.gameObject);
        return screen;
    }

    static GameObject settings(GameObject canvas, menumanager menu)
    {
        // Settings screen: playername is a text made by name only, and the six value texts are
        // assigned by field name.
        var screen = obj("screensettings", canvas, false);
        var set = screen.AddComponent<managesetting>();
        set.objme = screen;
        set.objmain = obj("settingsmain", screen);
        add<TextMeshProUGUI>("playername", set.objmain);
        texts(set, set.objmain, "tmpcurrentweight", "tmpcurlevel", "tmpcurachievment", "tmpweighttarget", "tmpcalorie", "tmpcurfavorite");
        set.objbtnpro = label("btnpro", set.objmain, "Go Pro");
        set.imgavatar = add<Image>("avatar", set.objmain);
        set.objpromohide = obj("promo", set.objmain);
        set.inputpromo = add<InputField>("InputFieldpromo", set.objpromohide);
        var restore = obj("btnrestore", set.objmain).AddComponent<managerestore>();
        restore.objme = restore.gameObject;
        var ios = obj("btnios", set.objmain).AddComponent<activeifios>();
        ios.objme = ios.gameObject;
        set.objpromo = popup<managepromo>("Canvaspromo");

        set.objlevel = obj("screenlevel", screen, false);
        var level = set.objlevel.AddComponent<highlightcurrentlevel>();
        // Each of the five level images gets children named levelname and levelpoints. The names
        // repeat, so find needs an index such as "levelname[3]" to reach one.
        level.imgs = many<Image>("level", set.objlevel, 5);
        level.tmps = new TextMeshProUGUI[5];
        level.tmps2 = new TextMeshProUGUI[5];
        for (int i = 0; i < 5; i++)
        {
            level.tmps[i] = add<TextMeshProUGUI>("levelname", level.imgs[i].gameObject);
            level.tmps2[i] = add<TextMeshProUGUI>("levelpoints", level.imgs[i].gameObject);
        }
        level.colhighlight = new Color(0.96f, 0.25f, 0.24f);

        set.objachivment = obj("screenachievment", screen, false);
        var achiv = set.objachivment.AddComponent<manageachievment>();
        // Three rows of ten images: daysrow0 to daysrow9, minutes0 to minutes9 and sessions0 to
        // sessions9.
        achiv.imgs0 = many<Image>("daysrow", set.objachivment, 10);
        achiv.imgs1 = many<Image>("minutes", set.objachivment, 10);
        achiv.imgs2 = many<Image>("sessions", set.objachivment, 10);
        achiv.colon = new Color(1f, 0.8f, 0.2f);
        // prefabfavorite gets an inactive scene object, not an object made by prefab.
        set.prefabfavorite = obj("screenfavorite", screen, false);

        var userinfo = obj("screenuserinfo", screen, false);
        var info = userinfo.AddComponent<managechangeuserinfo>();
        info.objsettings = screen;
        info.objderoulgoal = obj("goals", userinfo, false);
        var appsettings = obj("screenappsettings", screen, false);
        var inapp = appsettings.AddComponent<managesettinginapp>();
        inapp.objmain = screen;
        // These app-setting children are made by name only, with no field assignment.
        add<TextMeshProUGUI>("txtlgslctd", appsettings);
        add<Image>("swichnotif", appsettings);
        add<Image>("swichmusic", appsettings);
        add<InputField>("InputFieldhours", appsettings);
        add<InputField>("InputFieldminutes", appsettings);
        var picture = obj("screenpicture", screen, false);
        var pic = picture.AddComponent<managechangepicture>();
        pic.objsettings = screen;
        pic.objuserinfo = userinfo;
        var history = obj("screenhistory", screen, false);
        menu.objparenthistory = obj("historylist", history);
        // The sub-screen order is user info, app settings, picture, history. All four start
        // inactive.
        set.objtabs = new[] { userinfo, appsettings, picture, history };
        return screen;
    }

    static GameObject gopro()
    {
        var p = prefab("Canvasgopro");
        var pro = p.AddComponent<managegopro>();
        pro.objme = p;
        pro.objcarousel = obj("carouselgopro", p);
        pro.objcarousel.AddComponent<AsPerSpec.CarouselToggler>();
        // The three pack toggles are pack0 to pack2, with the third one on.
        pro.objpaenls = many<Toggle>("pack", pro.objcarousel, 3);
        pro.objpaenls[2].isOn = true;
        add<TextMeshProUGUI>("objdiscount3month", p);
        add<TextMeshProUGUI>("objdiscount12month", p);
        for (int i = 0; i < 3; i++)
        {
            var review = add<TextMeshProUGUI>("review" + i, p).gameObject.AddComponent<showagereview>();
            review.nbr = i;
            // agedif = i × 3 − 2, so the reviews get −2, 1 and 4 for i = 0, 1 and 2.
            review.agedif = i * 3 - 2;
        }
        return p;
    }

    static GameObject question()
    {
        var p = prefab("Canvasquestion");
        var q = p.AddComponent<questionmanager>();
        var big = obj("questionbig", p);
        var answers = objs("answer", big, 4);
        var texts = new TextMeshProUGUI[4];
        // Every answer object holds a child named "answertext", so find reaches the one inside the
        // k-th answer as "answertext[k]".
        for (int i = 0; i < 4; i++) texts[i] = add<TextMeshProUGUI>("answertext", answers[i]);
        var button = add<Button>("btnanswertext", big).gameObject;
        set(q, "objbig", big);
        set(q, "objsanswer", answers);
        set(q, "tmpsanswer", texts);
        set(q, "objbtntextfield", button);
        var field = obj("answerfield", big);
        set(q, "objtextfield", field);
        set(q, "fieldanswer", add<InputField>("InputFieldanswer", field));
        return p;
    }

    static void set(object target, string field, object value)
    {
        // NonPublic is included so that private fields can be set. An unknown field name makes
        // GetField return null and this line throw.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    static GameObject session()
    {
        var p = prefab("Canvassession");
        var audio = p.AddComponent<AudioSource>();
        var exo = p.AddComponent<manageexov2>();
        exo.objme = p;
        exo.audio = audio;
        // The clips are created in code with names only.
        exo.musiclist = new[] { new AudioClip { name = "music0" }, new AudioClip { name = "music1" }, new AudioClip { name = "music2" } };
        exo.musicwarmup = new AudioClip { name = "musicwarmup" };
        exo.objpause = label("pause", p, "Pause", false);
        exo.tmptimerpause = add<TextMeshProUGUI>("timerpause", exo.objpause);
        exo.objquitsession = label("quitsession", p, "Quit the session?", false);
        exo.objpanelover = obj("panelover", p, false);
        var over = exo.objpanelover.AddComponent<managepopsessionover>();
        over.prefabunlock = prefab("Canvasunlock");
        over.prefabunlock.AddComponent<manageunlockachivment>().objme = over.prefabunlock;
        // parentposition and objcarousel are the same carousel object.
        exo.parentposition = obj("carousel", p);
        exo.objcarousel = exo.parentposition;
        exo.objcarousel.AddComponent<AsPerSpec.CarouselToggler>();
        exo.objprefabbar = prefab("bar");
        exo.objprefabbar.AddComponent<Animator>();
        exo.prefabpos = prefab("exercise");
        exo.prefabpos.AddComponent<Toggle>();
        // The exercise prefab carries a Toggle, a beep clip of 0.2 seconds on its own AudioSource,
        // and an inactive child named "screen".
        exo.prefabpos.AddComponent<AudioSource>().clip = new AudioClip { name = "beep", length = 0.2f };
        var entry = exo.prefabpos.AddComponent<manageexoentryv2>();
        entry.objscreen = obj("screen", exo.prefabpos, false);
        exo.prefabbreak = prefab("break");
        var pause = exo.prefabbreak.AddComponent<managebreakv2>();
        // The break script's tog is the Toggle on the prefab's own root.
        pause.tog = exo.prefabbreak.AddComponent<Toggle>();
        exo.objgameover = prefab("bannerover");
        exo.objgameover.AddComponent<Image>();
        exo.objgameover.AddComponent<managerbannerworkoutover>();
        exo.m_srcVideo = add<MediaPlayerCtrl>("video", p);
        exo.objblock = obj("block", p, false);
        exo.tmpload = add<TextMeshProUGUI>("loading", exo.objblock);
        exo.objwarmup = label("warmup", p, "Warm-up", false);
        exo.objstretching = label("stretching", p, "Stretching", false);
        return p;
    }

    static GameObject myprogram()
    {
        // The prefab's root carries the tag "myworkoutpanel".
        var p = prefab("Canvasmyprogram", "myworkoutpanel");
        var my = p.AddComponent<manaemyprogram>();
        my.objme = p;
        my.objscrolsessions = obj("scrollsessions", p);
        my.objparent = obj("myworkoutlist", my.objscrolsessions);
        my.objempty = label("empty", my.objscrolsessions, "No workout yet", false);
        my.objscrollexos = obj("scrollexos", p, false);
        add<Button>("btndelete", my.objscrollexos);
        obj("bannermyworkout", my.objscrollexos);
        my.inputnamemyworkout = add<InputField>("InputFieldmyworkout", my.objscrollexos);
        my.objparentslist = new GameObject[4];
        // The inner obj call runs first, so each listexos i is made under its own new
        // ScrollViewlist i.
        for (int i = 0; i < 4; i++) my.objparentslist[i] = obj("listexos" + i, obj("ScrollViewlist" + i, my.objscrollexos));
        my.imgbtn = many<Image>("tab", my.objscrollexos, 4);
        my.colwhite = Color.white;
        my.colgrey = new Color(0.9f, 0.9f, 0.9f);
        my.objprefab = prefab("entrymyworkout");
        my.objprefab.AddComponent<Image>();
        my.objprefab.AddComponent<manageentrymyprogram>().objme = my.objprefab;
        // The entry's tog is a Toggle on the same root, and the prefab carries the tag
        // "listcreateexo".
        my.objprefabexo = prefab("entrycreateexo", "listcreateexo");
        my.objprefabexo.AddComponent<managecreateentryexo>().tog = my.objprefabexo.AddComponent<Toggle>();
        return p;
    }

    static GameObject calendar()
    {
        var p = prefab("Canvascalendar");
        var cal = p.AddComponent<managecalendar>();
        cal.objme = p;
        cal.objparent = obj("days", p);
        cal.objprefab = prefab("calendarday", "calendar");
        cal.objprefab.AddComponent<manageentrycalendar>();
        // objempty is a prefab with no components, tagged "calendar" like the day prefab.
        cal.objempty = prefab("calendarempty", "calendar");
        cal.objreminder = obj("reminder", p, false);
        cal.inputhour = add<InputField>("InputFieldhour", cal.objreminder);
        cal.inputmin = add<InputField>("InputFieldmin", cal.objreminder);
        cal.btnokremind = add<Button>("btnokremind", cal.objreminder);
        cal.tmpdateremind = add<TextMeshProUGUI>("dateremind", cal.objreminder);
        cal.objbtnpro = label("btnpro", p, "Go Pro");
        cal.colnull = Color.white;
        cal.collcurrent = new Color(0.96f, 0.25f, 0.24f);
        cal.colbefore = new Color(0.3f, 0.8f, 0.4f);
        cal.colafter = new Color(0.2f, 0.5f, 0.9f);
        cal.coltextblack = Color.black;
        return p;
    }
}
