// Stand-in for the Unity player: the stage-select prefabs (SearchModal with its four room pages, paging, key characters and the release animation; ReleaseRoomModal) and the boss status (EnemyStatusModal).
using System;
using System.Linq;
using ToyBox;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

[PlayerPart]
public static class StageSelectPrefabs
{
    static readonly string[] Rooms = { "Living", "ChildrensRoom", "Study", "JapaneseStyleRoom" };
    // The key characters of stages 1..3 (the server's master data); the page of stage s shows those of stage s - 1.
    static readonly int[][] KeyCharas = { new[] { 100, 102, 105 }, new[] { 207, 209, 212 }, new[] { 314, 316, 319 } };
    // One page is one cell of the content's grid (PageScrollRect reads the width from it).
    static readonly Vector2 Page = new Vector2(1000f, 1400f);

    public static void Register()
    {
        // Unity's Resources cannot register assets and only loads files under a Resources folder,
        // whereas here the builder method takes the place of the prefab file, and Prefabs.Get
        // finds it by its full path or by its last path segment.
        Prefabs.Register("Prefabs/SearchModal", SearchModal);

        Prefabs.Register("Prefabs/ReleaseRoomModal", () =>
        {
            var modal = B.Modal<ReleaseRoomModal>("ReleaseRoomModal", out var panel);
            B.Set(modal, "releaseButton", B.Button("ReleaseButton", panel, "button_release"));
            B.Set(modal, "closeButton", B.Button("CloseButton", panel, "button_close"));
            return modal.gameObject;
        });

        // The boss's name, power and picture, its description, and one icon a power-up still to come (4 minus the wins).
        Prefabs.Register("Prefabs/EnemyStatusModal", () =>
        {
            var modal = B.Modal<EnemyStatusModal>("EnemyStatusModal", out var panel);
            var powerUps = B.UI("PowerUps", panel);
            B.Set(modal, "enemyNameText", B.Text("EnemyName", panel));
            B.Set(modal, "enemyPowerText", B.Text("EnemyPower", panel));
            B.Set(modal, "enemyImage", B.Image("EnemyImage", panel));
            B.Set(modal, "enemySpriteAtlas", Atlas("Enemy"));
            B.Set(modal, "enemyTextureNames", Stages(s => "enemy_0" + s));
            B.Set(modal, "descriptionImage", B.Image("Description", panel));
            B.Set(modal, "descriptions", Stages(s => B.Sprite("enemy_description_0" + s)));
            B.Set(modal, "enemyPowerUpCount", Stages(s => B.Image("PowerUp" + s, powerUps)));
            B.Set(modal, "uiIcon", Atlas("SearchGameUI"));
            B.Set(modal, "enemyPowerUpIconName", "icon_power_up");
            B.Set(modal, "closeButton", B.Button("CloseButton", panel, "button_close"));
            return modal.gameObject;
        });
    }

    // Four pages in a PageScrollRect (drag) with indicators and arrows. A page shows its room (a button, stage 1 always)
    // or, locked, its key characters; the locked page's Animator plays the unlock, its events going to ReleaseRoomEvent.
    static GameObject SearchModal()
    {
        var modal = B.Modal<SearchModal>("SearchModal", out var panel);
        var scroll = B.UI("Pages", panel);
        var viewport = LeftAligned(B.UI("Viewport", scroll), Page);
        var content = LeftAligned(B.UI("Content", viewport), new Vector2(Page.x * Rooms.Length, Page.y));
        B.Add<GridLayoutGroup>(content, ("cellSize", Page));
        var pages = B.Add<PageScrollRect>(scroll, ("content", content.transform), ("viewport", viewport.transform), ("vertical", false));
        var curtain = B.Cover("Curtain", modal.gameObject);
        curtain.SetActive(false);

        var release = new UIButton[Rooms.Length];
        var unrelease = new UIButton[Rooms.Length];
        var images = new SearchModal.StageImage[Rooms.Length];
        var animators = new Animator[Rooms.Length];
        var charaAtlas = Atlas("CharacterAtlas");
        for (int i = 0; i < Rooms.Length; i++)
        {
            var page = B.UI(Rooms[i], content);
            release[i] = B.Button("Room", page, "stage_room_0" + (i + 1));
            B.Text("Name", release[i].gameObject, ScriptableObjectBase<GameStageData>.Instance.GetStageInfo(i + 1).StageName);
            images[i] = new SearchModal.StageImage { releaseObj = release[i].gameObject };
            if (i == 0) continue;
            release[i].gameObject.SetActive(false);

            var locked = (unrelease[i] = B.Button("Locked", page, "stage_locked")).gameObject;
            locked.SetActive(false);
            images[i].unreleaseObj = locked;
            var keys = KeyCharas[i - 1].Select((id, k) => B.Image("KeyChara" + (k + 1), locked, "chara_" + id)).ToArray();
            var frame = B.Image("EffectFrame", locked, "key_effect_frame").gameObject;
            frame.SetActive(false);
            B.Add<SelectKeyCharacter>(locked, ("keyCharaImage", keys), ("silhouetteMaterial", Resources.Load<Material>("Collection/Materials/Silhouette")),
                ("spriteAtlasViewer", keys.Select(k => B.Add<SpriteAtlasViewer>(k.gameObject, ("spriteAtlas", charaAtlas), ("spriteName", k.sprite.name))).ToArray()),
                ("effectFrame", frame), ("keyRockImage", B.Image("KeyRock", locked, "key_rock01")), ("imageSpriteAtlas", Atlas("SearchGameUI")));

            var effect = B.Image("ReleaseEffect", page, "release_effect").gameObject;
            effect.SetActive(false);
            animators[i] = B.Add<Animator>(page);
            // The state and its timed events are declared here in code, unlike a Unity Animator,
            // whose states and events come from an Animator Controller asset.
            animators[i].AddState("Release", 1.5f, null, Event(0f, "OnInitializeEvent"), Event(0.5f, "OnPlaySE"), Event(1.5f, "ReleaseEventEnd"), MiscParts.OpenLock(page));
            animators[i].enabled = false;
            B.Add<ReleaseRoomEvent>(page, ("unreleaseRoom", locked), ("releaseRoom", release[i]), ("stageNum", i + 1),
                ("releaseEffect", effect), ("curtain", curtain), ("effectFrame", frame));
        }

        var indicators = B.UI("Indicators", panel);
        for (int i = 0; i < Rooms.Length; i++)
        {
            var toggle = B.Toggle("Indicator" + (i + 1), indicators, i == 0).gameObject;
            B.Add<SearchPageController>(toggle, ("pageScrollRect", pages), ("myIndicatorNum", i));
            B.Add<SearchPageScrollImage>(toggle, ("offGraphic", B.Image("Off", toggle, "page_indicator_off")));
        }
        var guide = B.UI("SwipeGuide", panel);
        B.Add<SwipeGuideController>(guide, ("pageScrollRect", pages), ("leftGuide", Arrow("LeftArrow", guide)), ("rightGuide", Arrow("RightArrow", guide)));

        B.Add<ReleaseInfo>(modal.gameObject, ("releaseRoomModal", Prefabs.Get("Prefabs/ReleaseRoomModal")));
        B.Set(modal, "releaseInfo", modal.gameObject);
        B.Set(modal, "releaseAlertModal", Prefabs.Get(Define.MODAL_PATH + Define.COMMON_YES_NO_MODAL));
        B.Set(modal, "releaseButton", release);
        B.Set(modal, "unreleaseButton", unrelease);
        B.Set(modal, "stageImages", images);
        B.Set(modal, "stageObj", animators);
        B.Set(modal, "closeButton", B.Button("CloseButton", panel, "button_close"));
        return modal.gameObject;
    }

    // Left-aligned, so that the content at x = 0, -1000, ... shows page 1, 2, ... in the viewport.
    static GameObject LeftAligned(GameObject go, Vector2 size)
    {
        var rect = (RectTransform)go.transform;
        rect.pivot = new Vector2(0f, 0.5f);
        rect.sizeDelta = size;
        return go;
    }

    static Button Arrow(string name, GameObject parent) => B.Add<Button>(B.Button(name, parent, "arrow").gameObject);

    static AnimationEvent Event(float time, string functionName) => new AnimationEvent { time = time, functionName = functionName };

    static SpriteAtlas Atlas(string name) => Resources.Load<SpriteAtlas>(Define.SPRITEATLAS_PATH + name);

    static T[] Stages<T>(Func<int, T> make) => Enumerable.Range(1, 4).Select(make).ToArray();
}
