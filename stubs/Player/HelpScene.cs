// Stand-in for the Unity player: the Help scene (the topic list and a back button) and its HelpModal prefab.
using UnityEngine;
using UnityEngine.SceneManagement;

[PlayerPart]
public static class HelpScene
{
    public static void Register()
    {
        SceneManager.Register(Define.SCENE_ + GameScene.Help, Build);

        Prefabs.Register("Prefabs/HelpModal", () =>
        {
            var modal = B.Modal<HelpModal>("HelpModal", out var panel);
            B.Add<HelpModal>(modal.gameObject, ("title", B.Text("Title", panel)), ("mainText", B.Text("Message", panel)),
                ("helpImage", B.Image("HelpImage", panel)), ("closeButton", B.Button("CloseButton", panel, "button_close")));
            return modal.gameObject;
        });
    }

    static void Build()
    {
        var camera = B.Camera();
        var safeArea = B.SafeArea(B.Canvas());
        var back = B.Button("BackButton", safeArea, "button_back");

        // The controller puts a copy of this button per topic beside it.
        var topic = B.Button("TopicButton", B.UI("Topics", safeArea), "button_topic");
        B.Text("Label", topic.gameObject);
        topic.gameObject.SetActive(false);

        B.Add<HelpSceneController>(B.Obj("HelpSceneController", null), ("defaultCamera", camera), ("backButton", back),
            ("topicButton", topic), ("helpModal", Prefabs.Get("Prefabs/HelpModal")));
    }
}
