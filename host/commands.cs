// The commands that a person types to the start, a line each:
//   tap OBJECT METHOD [ARGUMENT]   what a button, toggle or field of OBJECT does (a handler of one of its scripts, or SetActive)
//   type OBJECT TEXT               types TEXT into the input field OBJECT
//   toggle OBJECT on|off           turns the toggle OBJECT on or off
//   wait SECONDS                   lets SECONDS of game time pass
//   show [OBJECT]                  prints the screen (or OBJECT): active texts, inputs, toggles, buttons
// OBJECT is a name, NAME[k] for the k-th object of that name (from 0), active objects first.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class commands
{
    /// <summary>
    /// The order is needed: Engine.reset runs first, and the scene builders are registered before
    /// Engine.load asks for "boot" by name. After loading, one second of game time passes before
    /// the first typed command runs.
    /// </summary>
    public static void start()
    {
        Engine.reset();
        scenes.register();
        Engine.load("boot");
        Engine.wait(1f);
    }

    public static void run(string line)
    {
        line = line.Trim();
        // Blank lines and lines starting with # do nothing, so a command file can hold comments.
        if (line.Length == 0 || line.StartsWith("#", StringComparison.Ordinal)) return;
        // A count of 2 splits off only the verb, so the rest keeps its own spaces. For example,
        // "type InputFieldregName Ann Lee" gives the verb "type" and the rest "InputFieldregName
        // Ann Lee".
        var words = line.Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : string.Empty;
        switch (words[0])
        {
            case "tap":
                // The count of 3 lets the argument hold spaces. For example, "tap btn Submit a b"
                // gives the object "btn", the method "Submit" and the argument "a b".
                var t = rest.Split(' ', 3);
                if (t.Length < 2) throw new ArgumentException("tap OBJECT METHOD [ARGUMENT]");
                tap(find(t[0]), t[1], t.Length > 2 ? t[2] : null);
                Engine.frames(1);
                break;
            case "type":
                var y = rest.Split(' ', 2);
                // If OBJECT has no InputField, GetComponent returns null and this assignment
                // throws. The missing text becomes an empty field.
                find(y[0]).GetComponent<InputField>().text = y.Length > 1 ? y[1] : string.Empty;
                Engine.frames(1);
                break;
            case "toggle":
                var g = rest.Split(' ');
                // Only the exact word "on" turns the toggle on. A missing word, "On" or anything
                // else turns it off.
                find(g[0]).GetComponent<Toggle>().isOn = g.Length > 1 && g[1] == "on";
                Engine.frames(1);
                break;
            case "wait":
                // The invariant culture makes "0.5" parse whatever the machine's locale is. An
                // empty rest throws a FormatException.
                Engine.wait(float.Parse(rest, CultureInfo.InvariantCulture));
                break;
            case "show":
                show(rest.Length > 0 ? find(rest) : null);
                break;
            default:
                throw new ArgumentException("unknown command " + words[0] + " (tap, type, toggle, wait, show)");
        }
    }

    /// <summary>
    /// Only a bracket after at least one character counts as an index. For example, "panel[2]"
    /// gives k = 2 and the name "panel" (the substring length is 8 − 5 − 2 = 1). "[2]" alone is
    /// looked up as a plain name.
    /// </summary>
    public static GameObject find(string name)
    {
        int k = 0;
        int open = name.IndexOf('[');
        if (open > 0 && name.EndsWith("]", StringComparison.Ordinal))
        {
            k = int.Parse(name.Substring(open + 1, name.Length - open - 2));
            name = name.Substring(0, open);
        }
        // Matches from walk(true) come first. walk(false) adds only matches that are not active in
        // the hierarchy, so NAME[k] counts the active objects before the inactive ones.
        var found = Engine.walk(true).Where(o => o.name == name).Concat(Engine.walk(false).Where(o => o.name == name && !o.activeInHierarchy)).ToList();
        if (k >= found.Count) throw new ArgumentException("no object " + name + (k > 0 ? "[" + k + "]" : string.Empty));
        return found[k];
    }

    /// <summary>
    /// SetActive is handled before any script lookup. The argument "true" or "on" activates the
    /// object, and any other argument, or none, deactivates it.
    /// </summary>
    static void tap(GameObject go, string method, string arg)
    {
        if (method == "SetActive")
        {
            go.SetActive(arg == "true" || arg == "on");
            return;
        }
        // Components are tried in order, and the first one with a public instance method of that
        // name handles the tap. An overloaded name makes GetMethod throw an
        // AmbiguousMatchException.
        foreach (var c in go.GetComponents<MonoBehaviour>())
        {
            var m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public);
            if (m == null) continue;
            var p = m.GetParameters();
            // Every parameter receives the same single argument, converted to that parameter's
            // type.
            var args = p.Select(x => value(x.ParameterType, arg)).ToArray();
            try { m.Invoke(c, args); }
            catch (TargetInvocationException ex) { throw ex.InnerException; }
            return;
        }
        throw new ArgumentException("no handler " + method + " on " + go.name);
    }

    /// <summary>
    /// With no argument, a string parameter gets an empty string and a bool gets false. An int or
    /// float parameter makes Parse throw.
    /// </summary>
    static object value(Type type, string arg)
    {
        if (type == typeof(string)) return arg ?? string.Empty;
        if (type == typeof(int)) return int.Parse(arg, CultureInfo.InvariantCulture);
        if (type == typeof(float)) return float.Parse(arg, CultureInfo.InvariantCulture);
        if (type == typeof(bool)) return arg == "true" || arg == "on";
        if (type == typeof(BaseEventData)) return new BaseEventData();
        throw new ArgumentException("cannot pass a " + type.Name);
    }

    static void show(GameObject root)
    {
        Console.WriteLine("== " + Engine.scene);
        // With a root, the output holds only that object and its descendants.
        var all = root == null ? Engine.walk(true) : Engine.walk(true).Where(o => o == root || under(o, root));
        foreach (var o in all.Where(o => o.activeInHierarchy && visible(o)))
        {
            int depth = 0;
            for (var p = o.transform.parent; p != null; p = p.parent) depth++;
            string pad = new string(' ', depth * 2) + o.name;
            // Only scripts from the assembly that holds listexo are named, so engine and library
            // components stay out of the script list.
            var scripts = o.GetComponents<MonoBehaviour>().Where(c => c.GetType().Assembly == typeof(listexo).Assembly).Select(c => c.GetType().Name).ToList();
            if (scripts.Count > 0) Console.WriteLine(pad + " <" + string.Join(", ", scripts) + ">");
            foreach (var c in o.GetComponents<Component>())
            {
                // Each recognised component prints its own line. Empty texts and white images are
                // skipped, and newlines become " / " so each entry stays on one line.
                if (c is TextMeshProUGUI text && text.text.Length > 0) Console.WriteLine(pad + ": " + text.text.Replace("\n", " / "));
                else if (c is InputField input) Console.WriteLine(pad + " [input]: " + input.text);
                else if (c is Toggle toggle) Console.WriteLine(pad + (toggle.isOn ? " [on]" : " [off]"));
                else if (c is Button button) Console.WriteLine(pad + " [button]" + (button.interactable ? string.Empty : " (disabled)"));
                else if (c is Image image && image.color != Color.white) Console.WriteLine(pad + " [image " + image.color + "]");
            }
        }
    }

    // a scale of 0 hides an object and what it holds
    static bool visible(GameObject o)
    {
        // Only the x component of the scale is tested, on the object and on each ancestor up to
        // the root.
        for (var t = o.transform; t != null; t = t.parent) if (t.localScale.x == 0f) return false;
        return true;
    }

    static bool under(GameObject o, GameObject root)
    {
        // The check is strictly for descendants, which is why show tests o == root on its own.
        for (var p = o.transform.parent; p != null; p = p.parent) if (p.gameObject == root) return true;
        return false;
    }
}
