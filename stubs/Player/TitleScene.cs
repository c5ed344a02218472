// Stand-in for the Unity player: the Title scene (stage background, owned characters, tap area) and its terms modals.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[PlayerPart]
public static class TitleScene
{
    public static void Register()
    {
        SceneManager.Register(Define.SCENE_ + GameScene.Title, Build);
        for (int stage = 1; stage <= 4; stage++)
        {
            int s = stage;
            Prefabs.Register(Define.TITLE_PATH + "TitleCharacters" + s, () => Characters(s));
        }

        Prefabs.Register("UserTermsYesNoModal", () =>
        {
            var modal = B.Modal<UserTermsYesNoModal>("UserTermsYesNoModal", out var panel);
            B.Set(modal, "mainText", B.UI("Terms", panel, typeof(TextCustom)));
            B.Set(modal, "yesButton", B.Button("YesButton", panel, "button_agree"));
            return modal.gameObject;
        });

        Prefabs.Register("UserTermsModal", () =>
        {
            var modal = B.Modal<UserTermsModal>("UserTermsModal", out var panel);
            B.Set(modal, "mainText", B.UI("Terms", panel, typeof(TextCustom)));
            B.Set(modal, "closeButton", B.Button("CloseButton", panel, "button_close"));
            return modal.gameObject;
        });
    }

    static void Build()
    {
        var camera = B.Camera();
        var safeArea = B.SafeArea(B.Canvas());

        // The characters of the user's stage are placed under the background.
        var background = B.Image("Background", safeArea, Define.TITLE_UI_PATH + "title_stage1");
        var titlePrefabs = new List<GameObject>();
        for (int stage = 1; stage <= 4; stage++) titlePrefabs.Add(Prefabs.Get("TitleCharacters" + stage));
        var images = B.Add<TitleImageController>(background.gameObject, ("titleImage", background),
            ("stage_1", B.Sprite(Define.TITLE_UI_PATH + "title_stage1")), ("stage_2", B.Sprite(Define.TITLE_UI_PATH + "title_stage2")),
            ("stage_3", B.Sprite(Define.TITLE_UI_PATH + "title_stage3")), ("stage_4", B.Sprite(Define.TITLE_UI_PATH + "title_stage4")),
            ("titlePrefabs", titlePrefabs));

        // The halo behind the logo (its animator state sets "onDisplay"); the logo shines with a sound a second after it shows.
        var halo = B.Image("Halo", safeArea, Define.TITLE_UI_PATH + "title_halo").gameObject.AddComponent<Animator>();
        halo.AddState("Halo", 1f, "Halo");
        halo.AddBehaviour("Halo", ScriptableObject.CreateInstance<OnDisplayHalo>());

        // The logo fades in over the background; once it is opaque the "tap to start" image shows. The tap area is
        // the controller's, shown once the title can be tapped.
        var logo = B.Image("TitleLogo", safeArea, Define.TITLE_UI_PATH + "title_logo", 0f);
        B.Add<SeShine>(logo.gameObject);
        var tapToStart = B.Image("TapToStart", safeArea, Define.TITLE_UI_PATH + "title_tap_to_start");
        var tapArea = B.Button("TapArea", safeArea);
        B.Add<TitleAlphaController>(logo.gameObject, ("triggerObject", background.gameObject), ("opacity", 1f), ("speed", 2f));
        B.Add<ActiveController>(logo.gameObject, ("target", tapToStart.gameObject), ("triggerObject", logo.gameObject));

        var controller = B.Obj("TitleSceneController", null);
        var modals = B.Add<TitleModalGenerator>(controller, ("userTermModal", Prefabs.Get("UserTermsYesNoModal")));
        B.Add<TitleSceneController>(controller, ("defaultCamera", camera), ("screen", tapArea), ("modalGenerator", modals), ("titleImageController", images));
    }

    // One image a character (keyed by id % 100, as TitleCharacterController looks them up), hidden until owned.
    static GameObject Characters(int stage)
    {
        var root = B.UI("TitleCharacters" + stage, null);
        var pairs = new List<TitleCharacterPair>();
        foreach (var chara in CharacterData.Instance.charaDatas)
        {
            var image = B.Image("Chara" + chara.charaId, root);
            image.gameObject.SetActive(false);
            pairs.Add(new TitleCharacterPair(chara.charaId % 100, image));
        }
        var table = new CharacterTable();
        B.Set(table, "list", pairs);
        B.Add<TitleCharacterController>(root, ("charactarTable", table));
        return root;
    }
}
