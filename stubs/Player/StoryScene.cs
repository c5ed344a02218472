// Stand-in for the Unity player: the Story scene (background, the current story part, typed text, tap area, skip button, part fade) and its thirteen part prefabs.
using System;
using System.Collections.Generic;
using ToyBox;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[PlayerPart]
public static class StoryScene
{
    const int PartCount = 13;

    public static void Register()
    {
        SceneManager.Register(Define.SCENE_ + GameScene.Story, Build);
        for (int i = 0; i < PartCount; i++)
        {
            int n = i;
            Prefabs.Register(PartPath(n), () => Part(n));
        }
    }

    // "Prefabs/Story01" … "Prefabs/Story13", in story order (StoryManager.storyPrefabs).
    static string PartPath(int n) => "Prefabs/Story" + (n + 1).ToString("00");

    static void Build()
    {
        var camera = B.Camera();
        var safeArea = B.SafeArea(B.Canvas());

        var background = B.Image("Background", safeArea, Define.STORY_BG_PATH + "back_01");

        // The parts are the StoryManager's children (they find it as their parent); the first one sits in the scene.
        var managerObj = B.UI("StoryManager", safeArea);
        var parts = new List<GameObject>();
        for (int n = 0; n < PartCount; n++) parts.Add(Prefabs.Get(PartPath(n)));
        var first = UnityEngine.Object.Instantiate(parts[0], managerObj.transform);
        first.name = parts[0].name;

        // Covers the part and background while the next part is put in; its colour and speed come from StoryManager.
        var fade = B.Image("StoryFade", safeArea);
        fade.color = new Color(0f, 0f, 0f, 0f);

        var text = B.Text("StoryText", safeArea);
        var tapIcon = B.Image("TapIcon", safeArea, "story_tap_icon");
        tapIcon.gameObject.SetActive(false);
        var tapArea = B.Button("TapArea", safeArea);
        var skip = B.Button("SkipButton", safeArea, "button_skip");

        var controllerObj = B.Obj("StorySceneController", null);
        var scene = B.Add<StorySceneController>(controllerObj, ("defaultCamera", camera), ("skipButtonObj", skip.gameObject), ("skipButton", skip));

        var textController = B.Add<StoryTextController>(text.gameObject);
        var manager = B.Add<StoryManager>(managerObj, ("textController", textController), ("storyPrefabs", parts), ("backGround", background));
        var storyFade = B.Add<StoryFade>(fade.gameObject, ("storyManager", manager), ("fadeImage", fade), ("textController", textController));
        B.Set(textController, "storySceneController", scene);
        B.Set(textController, "storyText", text);
        B.Set(textController, "storyFade", storyFade);
        B.Set(textController, "button", tapArea);
        B.Set(textController, "storyManager", manager);
        B.Set(textController, "TapIcon", tapIcon.gameObject);
    }

    // Each part shows its art and tells StoryTextController when the next tap may move on: an animation that ends in
    // StoryController.OnEndAnimation, PunchingEnemy's material tween, or SecondsTransition's timer.
    // Every wait is longer than the slowest fade-in (50 frames), which must finish before it.
    static GameObject Part(int n)
    {
        var root = B.UI(PartPath(n).Substring("Prefabs/".Length), null);
        switch (n)
        {
            case 0:
                B.Image("House", root, "story_house");
                B.Image("ShootingStar", root, "story_shooting_star");
                return Animated(root, 4f, ("SeShutingStar", 1f));
            case 1:
                B.Image("Star", root, "story_star");
                B.Image("Dust", root, "story_dust");
                return Animated(root, 3.5f, ("SeLightUp", 1f));
            case 2:
                Floating(root, "Hokorun", "story_hokorun");
                B.Image("Hokoruns", root, "story_hokoruns");
                return Animated(root, 4f, ("SeAppear", 1f));
            case 3:
                Floating(root, "Hokoruns", "story_hokoruns");
                return Timed(root, 3f);
            case 4:
                B.Image("Shadow", root, "story_shadow");
                return Timed(root, 3f);
            case 5:
                // The robot shakes behind the wall while the wall's hole opens (the material's "_Scale").
                var robot = B.Image("Robot", root, "story_robot");
                var wall = B.Image("Wall", root, "story_wall");
                B.Add<PunchingEnemy>(root, ("punchingImage", wall), ("punchingMaterial", Resources.Load<Material>(Define.STORY_PATH + "Materials/punching")),
                    ("shakeRange", 10f), ("shakeSpeed", 2f), ("shakeObject", robot.gameObject));
                return root;
            case 6:
                B.Image("Robot", root, "story_robot");
                B.Image("Hokoruns", root, "story_hokoruns");
                return Animated(root, 4f, ("SeAbsorption", 1f));
            case 7:
                B.Image("Hokoruns", root, "story_hokoruns_escape");
                return Animated(root, 3.5f, ("SeEscape", 0.5f));
            case 8:
                Floating(root, "Hokorun", "story_hokorun_cry");
                return Timed(root, 3f);
            case 9:
                B.Image("Memories", root, "story_memories");
                return Timed(root, 3f);
            case 10:
                B.Image("Hokorun", root, "story_hokorun_alone");
                return Timed(root, 3f);
            case 11:
                B.Image("Hokorun", root, "story_hokorun_decide");
                return Animated(root, 3.5f, ("SeDecisive", 1f));
            default:
                B.Image("Hokorun", root, "story_hokorun_start");
                return Animated(root, 3.5f, ("SeShine", 1f));
        }
    }

    // The part's clip: its sounds (SoundEffects) on the way, then OnEndAnimation at the end.
    static GameObject Animated(GameObject root, float length, params (string function, float time)[] sounds)
    {
        var events = new List<AnimationEvent>();
        foreach (var (function, time) in sounds) events.Add(new AnimationEvent { time = time, functionName = function });
        events.Add(new AnimationEvent { time = length, functionName = "OnEndAnimation" });
        B.Add<SoundEffects>(root);
        B.Add<StoryController>(root);
        root.AddComponent<Animator>().AddState(root.name, length, null, events.ToArray());
        return root;
    }

    static GameObject Timed(GameObject root, float seconds)
    {
        B.Add<SecondsTransition>(root, ("waitTime", seconds));
        return root;
    }

    static void Floating(GameObject root, string name, string sprite)
    {
        var image = B.Image(name, root, sprite);
        B.Add<AnimationFloating>(image.gameObject, ("repetitionSpeed", 1f), ("movement", 10f));
    }
}
