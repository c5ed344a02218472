// Stand-in for the Unity player: the StartUp scene (logo and brand fading in and out, then the title).
using UnityEngine;
using UnityEngine.SceneManagement;

[PlayerPart]
public static class StartUpScene
{
    public static void Register()
    {
        SceneManager.Register(Define.SCENE_ + GameScene.StartUp, Build);
    }

    static void Build()
    {
        var camera = B.Camera();
        var safeArea = B.SafeArea(B.Canvas());
        var logo = B.Image("Logo", safeArea, "logo", 0f);
        var brand = B.Image("GameBrand", safeArea, "game_brand", 0f);
        var controller = B.Obj("StartUpSceneController", null);
        B.Add<StartUpSceneController>(controller, ("defaultCamera", camera), ("durationSeconds", 1.5f), ("logo", logo), ("gameBrand", brand));

        // The connection indicator NetworkController shows while a request is out; it stays for the whole game.
        var network = B.UI("NetworkController", null, typeof(Canvas));
        var waiting = B.Image("ConnectingView", network, "connecting");
        B.Add<ConnectWaitingAnimation>(waiting.gameObject, ("image", waiting));
        waiting.gameObject.SetActive(false);
        B.Add<NetworkController>(network, ("connectingView", waiting.gameObject));

        // The frame over every scene; ScreenFrameController keeps it across scenes.
        var frame = B.UI("ScreenFrame", null, typeof(Canvas));
        B.Image("Frame", frame, "screen_frame");
        B.Add<ScreenFrameController>(frame, ("canvas", frame));
    }
}
