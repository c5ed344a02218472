// Stand-in for the Unity player: starts the game, runs frames and carries out typed commands (also the API tests use in-process).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using DG.Tweening;
using ToyBox;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Player
{
    /// <summary>
    /// Command word → handler of the rest of the line; handlers print what they report. Parts add their own
    /// (e.g. <c>Player.Commands["load"] = ...</c>) in their Register.
    /// </summary>
    public static readonly Dictionary<string, Action<string>> Commands = new Dictionary<string, Action<string>>();

    static Tee tee;

    /// <summary>
    /// A fresh game: the API address (null keeps the current setting), the PlayerPrefs file, every object and scene
    /// cleared, all parts registered, the StartUp scene loaded. Returns what was printed.
    /// </summary>
    public static string Start(string apiUrl, string prefsPath)
    {
        if (tee == null) Console.SetOut(tee = new Tee(Console.Out));
        tee.Capture.Clear();
        if (!string.IsNullOrEmpty(apiUrl)) Environment.SetEnvironmentVariable("TOYBOX_API_URL", apiUrl.TrimEnd('/') + "/");
        PlayerPrefs.FilePath = prefsPath;
        DOTween.KillAll();
        EngineHost.Reset();
        // As in a new process: no user from the last session, the ad setting from the environment.
        typeof(Singleton<UserData>).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Advertisement.NextResult = Environment.GetEnvironmentVariable("TOYBOX_ADS") ?? "Finished";
        Commands.Clear();
        AddCommands();
        Prefabs.RegisterParts();
        SceneManager.LoadScene(Define.SCENE_ + GameScene.StartUp);
        return tee.Capture.ToString();
    }

    /// <summary>Runs one command line and returns what it printed (the game's console output included).</summary>
    public static string Execute(string commandLine)
    {
        tee.Capture.Clear();
        var line = commandLine.Trim();
        int space = line.IndexOf(' ');
        var word = space < 0 ? line : line.Substring(0, space);
        var rest = space < 0 ? "" : line.Substring(space + 1).Trim();
        if (word.Length == 0 || word == "quit") return "";
        if (!Commands.TryGetValue(word, out var run)) Console.WriteLine("unknown command: " + word);
        else try { run(rest); } catch (Exception e) { Console.WriteLine("[Exception] " + e); }
        return tee.Capture.ToString();
    }

    static void AddCommands()
    {
        Commands["screen"] = _ => Console.Write(Screen());
        Commands["tap"] = path => Input(path, go => { EngineHost.PointerDown(go); EngineHost.PointerUp(go); EngineHost.PointerClick(go); });
        Commands["press"] = path => Input(path, go => EngineHost.PointerDown(go));
        Commands["release"] = path => Input(path, go => EngineHost.PointerUp(go));
        Commands["drag"] = rest =>
        {
            var (path, a) = Split(rest, 2);
            Input(path, go => EngineHost.Drag(go, new Vector2(Number(a[0]), Number(a[1]))));
        };
        Commands["slide"] = rest =>
        {
            var (path, a) = Split(rest, 1);
            Input(path, go =>
            {
                var slider = go.GetComponent<Slider>();
                if (slider == null) Console.WriteLine("not a slider: " + path);
                else slider.value = Number(a[0]);
            });
        };
        Commands["wait"] = s => EngineHost.Run(Number(s));
        Commands["scene"] = name =>
        {
            SceneManager.LoadScene(Enum.IsDefined(typeof(GameScene), name) ? Define.SCENE_ + name : name);
            EngineHost.Step();
        };
        Commands["ads"] = result =>
        {
            Advertisement.NextResult = result;
            Console.WriteLine("ads: next result " + result);
        };
    }

    // The object at PATH gets the input, then one frame runs.
    static void Input(string path, Action<GameObject> act)
    {
        var go = EngineHost.Find(path);
        if (go == null) { Console.WriteLine("no such object: " + path); return; }
        var blocker = go.activeInHierarchy ? EngineHost.Blocker(go) : null;
        if (blocker != null) Console.WriteLine("blocked by " + EngineHost.PathOf(blocker));
        else act(go);
        EngineHost.Step();
    }

    // "PATH A B" → (PATH, [A, B]); the path may hold spaces.
    static (string, string[]) Split(string rest, int count)
    {
        var parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length <= count) return (rest, Enumerable.Repeat("0", count).ToArray());
        return (string.Join(" ", parts.Take(parts.Length - count)), parts.Skip(parts.Length - count).ToArray());
    }

    static float Number(string s) =>
        float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : 0f;

    /// <summary>The active objects, one a line: path (a second or later active sibling of one name as NAME#2, …), then Text contents, Image sprite (and alpha below 1), [button], slider value, toggle state, position of non-UI objects; then canvas bounds and OnGUI labels.</summary>
    public static string Screen()
    {
        var sb = new StringBuilder();
        foreach (var root in EngineHost.Roots)
            if (root.activeSelf) Describe(root.transform, EngineHost.Segment(root), sb);
        // The bounds SetCanvasBounds gave each canvas, and what OnGUI draws (the asset-bundle loader's queue).
        foreach (var root in EngineHost.Roots)
        {
            var panel = root.activeSelf && root.GetComponent<SetCanvasBounds>() != null ? root.transform.Find("SafeArea") as RectTransform : null;
            if (panel != null)
                sb.AppendLine(root.name + " [bounds] match=" + root.GetComponent<CanvasScaler>().matchWidthOrHeight + " safe area " + panel.anchorMin + "-" + panel.anchorMax);
        }
        foreach (var label in EngineHost.CallOnGUI()) sb.AppendLine("[GUI] " + label);
        return sb.ToString();
    }

    static void Describe(Transform t, string path, StringBuilder sb)
    {
        var go = t.gameObject;
        var line = new StringBuilder(path);
        var text = go.GetComponent<Text>();
        if (text != null) line.Append(" \"").Append(text.text.Replace("\r", "").Replace("\n", "\\n")).Append('"');
        var image = go.GetComponent<Image>();
        if (image != null)
        {
            line.Append(" image:").Append(image.sprite != null ? image.sprite.name : "-");
            if (image.color.a < 1f) line.Append(" alpha=").Append(F(image.color.a));
        }
        if (go.GetComponent<UIButton>() != null) line.Append(" [button]");
        var slider = go.GetComponent<Slider>();
        if (slider != null) line.Append(" slider=").Append(F(slider.value));
        var toggle = go.GetComponent<Toggle>();
        if (toggle != null) line.Append(toggle.isOn ? " toggle=on" : " toggle=off");
        if (!(t is RectTransform)) line.Append(" pos=(").Append(F(t.position.x)).Append(", ").Append(F(t.position.y)).Append(", ").Append(F(t.position.z)).Append(')');
        sb.AppendLine(line.ToString());
        for (int i = 0; i < t.childCount; i++)
        {
            var child = t.GetChild(i);
            if (child.gameObject.activeSelf) Describe(child, path + "/" + EngineHost.Segment(child.gameObject), sb);
        }
    }

    static string F(float v) => v.ToString("0.##", CultureInfo.InvariantCulture);

    // Writes through to the console and keeps a copy for Execute.
    sealed class Tee : TextWriter
    {
        readonly TextWriter inner;
        public readonly StringBuilder Capture = new StringBuilder();
        public Tee(TextWriter inner) { this.inner = inner; }
        public override Encoding Encoding => inner.Encoding;
        public override void Write(char value) { lock (Capture) { inner.Write(value); Capture.Append(value); } }
        public override void Write(string value) { lock (Capture) { inner.Write(value); Capture.Append(value); } }
        public override void WriteLine(string value) { lock (Capture) { inner.WriteLine(value); Capture.Append(value).Append(inner.NewLine); } }
        public override void Flush() => inner.Flush();
    }
}
