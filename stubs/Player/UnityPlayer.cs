// Stand-in for the Unity player: boots the game, runs the frame loop, and takes typed lines as the player's touches
// and eyes: tap <Type>[<n>][.<field>[<i>]...].<Method> [args], type <Type>[<n>].<field> <text>, toggle <Type>[<n>].<field>,
// key <KeyCode>, touch <x> <y>, release, frames <n>, wait <seconds>, show [<Type>], pause, resume, quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class UnityPlayer
{
    static readonly Assembly Game = typeof(MainManager).Assembly;

    /// <summary>
    /// Unlike a Unity player, which takes input from the device and draws each frame, this loop
    /// takes commands from standard input, echoes each after "&gt; " and prints the screen only as
    /// text. Blank lines and lines starting with # are skipped. If input ends before a quit, quit
    /// is run so that pause and quit still happen.
    /// </summary>
    public static void Main()
    {
        Boot();
        Console.WriteLine(Screen());
        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "" || line.TrimStart().StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            var output = Run(line);
            if (output != "") Console.WriteLine(output);
        }
        if (!EngineHost.QuitRequested) Run("quit");
    }

    /// <summary>Holds the build's scenes, loads the first one, runs the start-up hooks and the first second.</summary>
    public static void Boot()
    {
        if (Environment.GetEnvironmentVariable("UNITY_LOG") != "1")
            EngineHost.LogSink = (t, m) => { if (t != LogType.Log) Console.Error.WriteLine(t + ": " + m); };
        Scenes.Register();
        EngineHost.Boot(Game, typeof(iTween).Assembly);
        Settle();
    }

    /// <summary>Runs one typed line and returns what it printed.</summary>
    public static string Run(string line)
    {
        var text = new StringBuilder();
        var keep = EngineHost.Output;
        EngineHost.Output = s => text.AppendLine(s);
        try { Execute(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries)); }
        catch (Exception e) { text.AppendLine("error: " + (e.InnerException ?? e).Message); }
        finally { EngineHost.Output = keep; }
        return text.ToString().TrimEnd();
    }

    static void Execute(string[] w)
    {
        switch (w[0])
        {
            case "tap": Tap(w[1], w.Skip(2).ToArray()); Settle(); break;
            case "type": ((InputField)Find(w[1])).text = string.Join(" ", w.Skip(2)); Settle(); break;
            case "toggle": var toggle = (Toggle)Find(w[1]); toggle.isOn = !toggle.isOn; Settle(); break;
            case "key": EngineHost.PressKey(Enum.Parse<KeyCode>(w[1], true)); Settle(); break;
            // Touch and release each run exactly one frame, so a handler that needs the finger
            // held for several frames needs frames or wait between them.
            case "touch": EngineHost.Touch(new Vector2(F(w[1]), F(w[2]))); EngineHost.Frame(); break;
            case "release": EngineHost.Release(); EngineHost.Frame(); break;
            case "frames": EngineHost.Frames(int.Parse(w[1])); break;
            case "wait": EngineHost.Wait(F(w[1])); break;
            case "show": EngineHost.Output(Screen(w.Length > 1 ? w[1] : null)); break;
            case "pause": EngineHost.Pause(true); break;
            case "resume": EngineHost.Pause(false); Settle(); break;
            case "quit": EngineHost.Pause(true); EngineHost.Quit(); break;
            default: throw new ArgumentException("unknown command " + w[0]);
        }
    }

    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>Lets a scene change and the first second after an action run, as a player would wait.</summary>
    static void Settle()
    {
        // Unlike a live player, no frames run between commands; they run only here and in touch,
        // release, frames and wait. Settle runs at least 60 frames and goes on while SceneLoader
        // is active. It stops at 7200 frames or on a quit request.
        for (int i = 0; i < 7200 && (SceneLoader.IsActive || i < 60) && !EngineHost.QuitRequested; i++) EngineHost.Frame();
    }

    static IEnumerable<Component> Live(string typeName) =>
        EngineHost.SceneObjects().SelectMany(g => g.GetComponents<Component>())
            .Where(c => Enumerable.Repeat(c.GetType(), 8).Select((t, i) => Base(t, i)).Any(t => t?.Name == typeName))
            .OrderBy(c => c.gameObject.activeInHierarchy ? 0 : 1);
    static Type Base(Type t, int n) { for (int i = 0; i < n && t != null; i++) t = t.BaseType; return t; }

    /// <summary>The live component Type[n], or what its fields hold: Type[n].field, Type[n].listField[i].field...</summary>
    static object Find(string path)
    {
        object c = null;
        foreach (var part in path.Split('.'))
        {
            int br = part.IndexOf('['), index = br > 0 ? int.Parse(part.Substring(br + 1).TrimEnd(']')) : 0;
            var name = br > 0 ? part.Substring(0, br) : part;
            object v = c == null ? Live(name).Skip(index).FirstOrDefault() : c.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(c);
            if (c != null && br > 0) v = (v as System.Collections.IList)?[index];
            c = v ?? throw new ArgumentException("no " + part + (c == null ? " in the scene" : " in " + c.GetType().Name));
        }
        return c;
    }

    static void Tap(string target, string[] args)
    {
        int dot = target.LastIndexOf('.');
        var typeName = target.Substring(0, dot);
        var c = Find(typeName);
        var name = target.Substring(dot + 1);
        foreach (var m in c.GetType().GetMethods().Where(m => m.Name == name && m.GetParameters().Length == args.Length))
        {
            var ps = m.GetParameters();
            var values = new object[args.Length];
            try { for (int i = 0; i < args.Length; i++) values[i] = Convert(args[i], ps[i].ParameterType, c as Component); }
            catch (Exception) { continue; }
            m.Invoke(c, values);
            return;
        }
        throw new ArgumentException("no public " + typeName + "." + name + " taking " + args.Length + " argument(s)");
    }

    static object Convert(string s, Type t, Component owner)
    {
        if (t == typeof(string)) return s;
        if (t.IsEnum) return Enum.Parse(t, s, true);
        if (typeof(Component).IsAssignableFrom(t)) return Live(t.Name).Skip(int.Parse(s)).First();
        return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
    }

    /// <summary>The screen: each active game object of the scene with what it shows (texts, inputs, toggles, open windows).</summary>
    public static string Screen(string typeName = null)
    {
        var sb = new StringBuilder("[" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + "]");
        var comps = typeName == null
            ? EngineHost.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<MonoBehaviour>()).Where(c => c.GetType().Assembly == Game && !(c is Window) && !Closed(c.transform))
            : Live(typeName);
        foreach (var c in comps)
        {
            var parts = new List<string>();
            for (var t = c.GetType(); t != null && t.Assembly == Game; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var v = f.GetValue(c);
                    foreach (var (x, i) in (v as Array)?.Cast<object>().Select((x, i) => (x, i)) ?? new[] { (v, -1) })
                    {
                        var s = Describe(x, typeName != null);
                        if (s != null) parts.Add(f.Name + (i >= 0 ? "[" + i + "]" : "") + "=" + s);
                    }
                }
            // where a touchable object is on the screen, in the pixels `touch` takes
            if (typeName != null && c.GetComponents<Collider>().Any(x => x.enabled) && Camera.main is Camera cam)
            { var p = cam.WorldToScreenPoint(c.transform.position); parts.Insert(0, FormattableString.Invariant($"at={p.x:0} {p.y:0}")); }
            if (parts.Count > 0 || typeName != null) sb.Append("\n" + c.GetType().Name + (c.gameObject.activeInHierarchy ? "" : " (hidden)") + ": " + string.Join(" ", parts));
        }
        return sb.ToString();
    }

    /// <summary>Inside a dialog whose windows are all closed, so off the screen.</summary>
    static bool Closed(Transform t)
    {
        for (; t != null; t = t.parent)
            foreach (var c in t.GetComponents<MonoBehaviour>())
            {
                var windows = c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => f.FieldType == typeof(Window)).Select(f => f.GetValue(c) as Window).Where(w => w).ToList();
                if (windows.Count > 0 && windows.All(w => !w.openFlag)) return true;
            }
        return false;
    }

    static string Describe(object v, bool all)
    {
        switch (v)
        {
            case Text t when t && (all || t.gameObject.activeInHierarchy && t.text != ""): return "\"" + t.text.Replace("\n", "\\n") + "\"";
            case InputField i when i && (all || i.text != ""): return "\"" + i.text + "\"";
            case Toggle g when g && g.gameObject.activeInHierarchy: return g.isOn ? "on" : "off";
            case Window w when w && (all || w.openFlag): return w.openFlag ? "open" : "closed";
            case GameObject o when o && all: return o.activeSelf ? "shown" : "hidden";
        }
        return null;
    }
}
