// Stand-in for the Unity player: the asset-bundle commands (load, loadscene), the DOTween sample scenes (Basics, Sequences), the screen-size setting, and scene parts other builders call.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;
using UnityEngine.UI;

[PlayerPart]
public static class MiscParts
{
    public static void Register()
    {
        // TOYBOX_SCREEN=WIDTHxHEIGHT, optionally ",X,Y,W,H" for the safe area (else the whole screen).
        var size = Environment.GetEnvironmentVariable("TOYBOX_SCREEN");
        if (!string.IsNullOrEmpty(size))
        {
            var n = size.Split('x', ',').Select(s => int.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            EngineHost.SetScreen(n[0], n[1], n.Length == 6 ? new Rect(n[2], n[3], n[4], n[5]) : new Rect(0, 0, n[0], n[1]));
        }

        // The DOTween samples: a camera and the cubes each script moves.
        SceneManager.Register("Basics", () =>
        {
            B.Camera();
            B.Add<Basics>(B.Obj("Basics", null), ("cubeA", Cube("CubeA", 2f, 1f)), ("cubeB", Cube("CubeB", 2f, -1f)));
        });
        SceneManager.Register("Sequences", () =>
        {
            B.Camera();
            B.Add<Sequences>(B.Obj("Sequences", null), ("target", Cube("Cube", -2f, 0f)));
        });

        // As AssetBundleLoader's example: Load returns at once and the caller polls isFinished, then reads
        // asset or hasError; LoadScene is a coroutine the caller runs. Each reports when its request ends.
        Player.Commands["load"] = name =>
        {
            var request = AssetBundleLoader.Load(name);
            Console.WriteLine("load " + name + ": queued");
            Report("load " + name, new WaitUntil(() => (bool)Internal(request, "isFinished")),
                () => (bool)Internal(request, "hasError") ? "error" : "finished, " + ((UnityEngine.Object)Internal(request, "asset")).name);
        };
        Player.Commands["loadscene"] = name =>
        {
            Report("loadscene " + name, AssetBundleLoader.LoadScene(name),
                () => SceneManager.GetSceneByName(name).isLoaded ? "finished, scene loaded" : "error");
            Console.WriteLine("loadscene " + name + ": queued");
        };
    }

    /// <summary>
    /// For a stage-select page's release clip: ChangeSprite on the page swaps its lock ("Locked/KeyRock") to the opened
    /// lock of the same atlas; returns the clip's event that calls it, with the unlock sound.
    /// </summary>
    public static AnimationEvent OpenLock(GameObject page)
    {
        B.Add<ChangeSprite>(page, ("charaSprite", page.transform.Find("Locked/KeyRock").gameObject), ("SpriteName", "key_rock04"),
            ("imageSpriteAtlas", Resources.Load<SpriteAtlas>(Define.SPRITEATLAS_PATH + "SearchGameUI")));
        return new AnimationEvent { time = 0.5f, functionName = "ChangeCharaSprite" };
    }

    static GameObject Cube(string name, float x, float y)
    {
        var cube = B.Obj(name, null);
        cube.transform.position = new Vector3(x, y, 0f);
        return cube;
    }

    // Runs on the loader (kept across scenes) so the report outlives scene changes.
    static void Report(string what, IEnumerator wait, Func<string> result)
    {
        var loader = (AssetBundleLoader)typeof(AssetBundleLoader).GetProperty("instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        loader.StartCoroutine(Reported(what, wait, result));
    }

    static IEnumerator Reported(string what, IEnumerator wait, Func<string> result)
    {
        yield return wait;
        Console.WriteLine(what + ": " + result());
    }

    // The request's members are internal to the game's assembly.
    static object Internal(AssetBundleLoader.Request request, string member)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
        var t = typeof(AssetBundleLoader.Request);
        var p = t.GetProperty(member, flags);
        return p != null ? p.GetValue(request) : t.GetField(member, flags).GetValue(request);
    }
}
