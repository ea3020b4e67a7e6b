// The host's part: plays the device and Unity's player. Reads commands, one a line, from standard input
// (see README) and drives the game's scenes, which MenuScenes and GameplayScene build in code.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main(string[] args)
    {
        // The seed defaults to 1: "--seed 42" gives 42, and "--seed" as the last argument leaves
        // 1. int.Parse throws on a value that is not a number.
        int seed = 1;
        int at = Array.IndexOf(args, "--seed");
        if (at >= 0 && at + 1 < args.Length) seed = int.Parse(args[at + 1]);
        // the game's web service is the stand-in on this machine unless the setting names another
        if (Environment.GetEnvironmentVariable("NMA2_SERVER_URL") == null) Environment.SetEnvironmentVariable("NMA2_SERVER_URL", "http://127.0.0.1:8090");
        Host.Start(seed);
        string line;
        // The loop ends on a "quit" line, at the end of input, or when Engine.QuitRequested is
        // set. "quit now" does not equal "quit", so it goes to Execute, whose quit case sets the
        // flag and stops the loop at the next check.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "quit") break;
            Host.Execute(line);
        }
        PlayerPrefs.Save(); // as Unity's player does when the app quits
    }
}

public static class Host
{
    /// <summary>
    /// Layers and scene registration happen once, even if Start runs again; the Engine is reset on
    /// every Start.
    /// </summary>
    static bool registered;

    public static void Start(int seed)
    {
        Engine.Reset();
        if (!registered)
        {
            registered = true;
            Engine.SetLayer("players", 8);
            Engine.SetLayer("Flickering", 9);
            Engine.SetLayer("Ground", 10);
            Engine.SetLayer("KnockedCone", 15);
            MenuScenes.Register();
            GameplayScene.Register();
        }
        // The same seed gives the same random sequence on each run.
        UnityEngine.Random.InitState(seed);
        SceneManager.LoadScene("Splash");
        // The Splash scene is loaded and stepped before the first command is read.
        Engine.Step();
    }

    public static void Execute(string line)
    {
        // Runs of spaces are dropped, so "press   PlayButton" works; blank lines and lines
        // starting with "#" do nothing.
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        string rest = words.Length > 1 ? string.Join(" ", words.Skip(1)) : "";
        switch (words[0])
        {
            case "tap": Tap(words); break;
            // A press holds for 0.1 seconds unless the third word gives a time.
            case "press": Press(Named(words), Seconds(words, 2, 0.1f)); break;
            case "type":
                var field = Named(words)?.GetComponent<Text>();
                // The words after the name are joined with single spaces, and with no words the
                // text is cleared.
                if (field != null) field.text = words.Length > 2 ? string.Join(" ", words.Skip(2)) : "";
                break;
            case "key":
                // Enum.Parse throws on a name that is not a KeyCode. The key is held for the given
                // seconds, one sixtieth by default, then released and stepped once more.
                var key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1]);
                Engine.SetKey(key, true);
                Engine.Run(Seconds(words, 2, 1 / 60f));
                Engine.SetKey(key, false);
                Engine.Step();
                break;
            case "wait": Engine.Run(Seconds(words, 1, 1)); break;
            case "show": if (words.Length > 1) ShowOne(Named(words)); else ShowAll(); break;
            case "quit": Engine.QuitRequested = true; break;
            default: Console.WriteLine("unknown command: " + words[0]); break;
        }
    }

    static float Seconds(string[] words, int index, float otherwise)
    {
        // The invariant culture reads "0.5" the same way whatever the machine's locale.
        return words.Length > index ? float.Parse(words[index], CultureInfo.InvariantCulture) : otherwise;
    }

    static GameObject Named(string[] words)
    {
        // An active object with that name wins; otherwise Engine.Find is asked.
        var go = words.Length > 1 ? Engine.Objects.FirstOrDefault(o => o.name == words[1] && o.activeInHierarchy) ?? Engine.Find(words[1]) : null;
        if (go == null) Console.WriteLine("no object named " + (words.Length > 1 ? words[1] : "?"));
        return go;
    }

    // what a button wired to that public method does
    static void Tap(string[] words)
    {
        // "MenuManager.SelectCharacter 2" gives the type MenuManager, the method SelectCharacter
        // and one argument. The type is looked up by name in MenuManager's assembly, and
        // FindObjectOfType gives an active instance.
        var parts = words[1].Split('.');
        var type = typeof(MenuManager).Assembly.GetType(parts[0]);
        var target = type == null ? null : UnityEngine.Object.FindObjectOfType(type);
        if (target == null) { Console.WriteLine("no active " + parts[0]); return; }
        var args = words.Skip(2).ToArray();
        // Only public instance methods with as many parameters as given arguments match, so an
        // overload is picked by its argument count.
        var method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .FirstOrDefault(m => m.Name == parts[1] && m.GetParameters().Length == args.Length);
        if (method == null) { Console.WriteLine("no method " + words[1] + " taking " + args.Length); return; }
        // Enum parameters are parsed by name; other parameters are converted with the invariant
        // culture, so "2" becomes an int.
        var values = method.GetParameters().Select((p, i) => p.ParameterType.IsEnum
            ? Enum.Parse(p.ParameterType, args[i])
            : Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        try { method.Invoke(target, values); }
        catch (TargetInvocationException e) { Console.WriteLine(e.InnerException.GetType().Name + " in " + words[1] + ": " + e.InnerException.Message); }
        Engine.Step();
    }

    static void Press(GameObject go, float seconds)
    {
        if (go == null) return;
        if (!go.activeInHierarchy) { Console.WriteLine(go.name + " is not active"); return; }
        var triggers = go.GetComponents<EventTrigger>();
        // PointerDown triggers fire, the given time passes, then PointerUp fires, and only after
        // that does an interactable button's onClick run.
        Fire(triggers, EventTriggerType.PointerDown);
        Engine.Run(seconds);
        Fire(triggers, EventTriggerType.PointerUp);
        var button = go.GetComponent<Button>();
        if (button != null && button.interactable) button.onClick.Invoke();
        Engine.Step();
    }

    static void Fire(EventTrigger[] triggers, EventTriggerType type)
    {
        // ToList collects the matching entries before any callback runs, so callbacks that change
        // the triggers do not disturb the loop.
        foreach (var entry in triggers.SelectMany(t => t.triggers).Where(e => e.eventID == type).ToList())
            entry.callback.Invoke(new BaseEventData());
    }

    static void ShowAll()
    {
        Console.WriteLine("scene: " + Engine.SceneName);
        // Prints the text of every Text component on each active object.
        foreach (var go in Engine.Objects.Where(o => o.activeInHierarchy))
            foreach (var text in go.GetComponents<Text>())
                Console.WriteLine("  " + go.name + ": " + text.text);
    }

    static void ShowOne(GameObject go)
    {
        if (go == null) return;
        var p = go.transform.position;
        // "0.##" prints at most two decimals: 1.5 prints "1.5" and 2.0 prints "2".
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0}: {1} at ({2:0.##}, {3:0.##})",
            go.name, go.activeInHierarchy ? "active" : "inactive", p.x, p.y));
        var text = go.GetComponent<Text>();
        if (text != null) Console.WriteLine("  text: " + text.text);
        var image = go.GetComponent<Image>();
        if (image != null) Console.WriteLine("  image: " + (image.sprite == null ? "none" : image.sprite.name));
        var b = go.GetComponent<Button>();
        if (b != null) Console.WriteLine("  button: " + (b.interactable ? "interactable" : "not interactable"));
    }
}
