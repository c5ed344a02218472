// Stand-in for the Unity player: the SearchGame scene (header buttons, dust count, enemy meter, idle panel, player and reward icons, the start/finish/approach animations, curtains) wired to SearchGameSceneController and its modal generators.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;

[PlayerPart]
public static class SearchGameScene
{
    public static void Register()
    {
        // Unity's SceneManager has no Register method, because a Unity scene is an asset listed in
        // the build settings; in this stub the scene's name is instead paired with Build, which
        // creates every object of the scene in code.
        SceneManager.Register(Define.SCENE_ + GameScene.SearchGame, Build);
    }

    // The objects stand as the search phase shows them (the first visit enters it directly); StartUpPhase
    // switches to the idle panel. The room itself comes from RoomPrefabs when the controller starts.
    static void Build()
    {
        var camera = B.Camera();
        var frontCamera = B.Camera("FrontCamera");
        var safeArea = B.SafeArea(B.Canvas());

        var header = B.UI("Header", safeArea);
        var menuButton = Button("MenuButton", header, "button_menu", "メニュー");
        var stageSelectButton = Button("StageSelectButton", header, "button_stage_select", "へやをえらぶ");
        var collectionButton = Button("CollectionButton", header, "button_collection", "ずかん");
        var score = B.Text("BuddyCount", header, "0");
        var scoreViewer = B.Add<DisplayRewardNum>(score.gameObject, ("scoreText", score));

        // The enemy meter: gauge (28 steps), alert near the top, the meter's icon, the boss of the room,
        // the freeze label and the revival alert.
        var meter = B.UI("EnemyMeter", safeArea);
        var alert = B.Image("Alert", meter, "enemy_meter_alert").gameObject;
        alert.SetActive(false);
        var enemyMeter = B.Add<EnemyMeter>(meter, ("gaugeImage", B.Image("Gauge", meter, "enemy_meter_gauge")), ("alertObject", alert));
        var uiAtlas = Resources.Load<SpriteAtlas>(Define.SPRITEATLAS_PATH + "SearchGameUI");
        var meterIcon = AtlasImage("MeterIcon", meter, uiAtlas, "ui_enemy_meter_icon");
        var bossIcon = B.Image("BossIcon", meter, "enemy_icon_01");
        var bossIcons = B.Add<BossIconManager>(bossIcon.gameObject, ("bossImage", bossIcon),
            ("bossSpriteAtlas", Resources.Load<SpriteAtlas>(Define.SPRITEATLAS_PATH + "Enemy")),
            ("bossSpriteNames", new[] { "enemy_icon_01", "enemy_icon_02", "enemy_icon_03", "enemy_icon_04" }));
        var freezeLabel = AtlasImage("FreezeLabel", meter, uiAtlas, "comment02");
        freezeLabel.gameObject.SetActive(false);
        var resurrectionAlert = Animation("ResurrectionAlert", meter, "enemy_resurrection_alert", 1f, true);
        // Shown in the idle view too, while the meter itself is hidden.
        var freezeText = B.Text("MeterFreezeText", safeArea, "おそうじロボはおやすみ中").gameObject;
        freezeText.SetActive(false);

        var hideButton = Button("HideButton", safeArea, "button_hide", "かくれる");

        // The idle view between searches: the quest buttons start one.
        var idlePanel = B.Image("IdlePanel", safeArea, "idle_panel").gameObject;
        var questButton = Button("QuestButton", idlePanel, "button_quest", "さがす");
        var questTextButton = Button("QuestTextButton", idlePanel, "text_quest", "ほこりをさがしにいく");
        var stageSelectTextButton = Button("StageSelectTextButton", idlePanel, "text_stage_select", "へやをかえる");
        idlePanel.SetActive(false);

        // The player icon, the condition icon kept beside it, and the icons that pop at a furniture.
        var effects = B.UI("RewardEffect", safeArea);
        var icons = B.UI("Icons", effects);
        var buddyIcon = PopIcon("BuddyIcon", icons, "icon_buddy");
        var defaultCharaIcon = PopIcon("CharaIcon", icons, null);
        var shadowCharaIcon = PopIcon("ShadowCharaIcon", icons, null);
        var player = B.Image("PlayerIcon", effects, "player_icon");
        player.rectTransform.anchoredPosition = new Vector2(0f, -600f);
        // Not art: a plain point on the icon, so that `screen` shows where the player stands.
        B.Obj("Position", player.gameObject);
        var condition = B.Image("ConditionIcon", effects, "condition_01");
        condition.rectTransform.anchoredPosition = new Vector2(80f, -520f);
        var conditionViewer = B.Add<ConditionIconViewer>(condition.gameObject);
        var rewardEffect = B.Add<GameRewardEffectViewer>(effects, ("iconTransform", icons.transform), ("buddyIcon", buddyIcon),
            ("defaultCharaIcon", defaultCharaIcon), ("shadowCharaIcon", shadowCharaIcon), ("playerIcon", player),
            ("conditionIconViewer", conditionViewer));

        var searchStart = Animation("SearchStartAnimation", safeArea, "search_start", 1.5f, false, new AnimationEvent { time = 0f, functionName = "SeShine" });
        B.Add<SoundEffects>(searchStart.gameObject);
        var searchFinish = Animation("SearchFinishAnimation", safeArea, "search_finish", 1.5f);
        var enemyApproach = Animation("EnemyApproachAnimation", safeArea, "enemy_approach", 2f);
        var hideStart = Animation("HideStartAnimation", safeArea, "hide_start", 1.5f);

        var inputGuard = Curtain("InputGuard", safeArea);
        var uiCurtain = Curtain("UICurtain", safeArea);
        var adsCurtain = Curtain("AdsCurtain", safeArea);

        var controller = B.Obj("SearchGameSceneController", null);
        var scene = B.Add<SearchGameSceneController>(controller);
        var modals = B.Add<GameModalGenerator>(controller, ("frontCamera", frontCamera), ("searchGameSceneController", scene),
            ("hideModal", Prefabs.Get("Prefabs/HideModal")), ("menuModal", Prefabs.Get("Prefabs/MenuModal")),
            ("conditionModal", Prefabs.Get("Prefabs/ConditionModal")), ("selectRoomModal", Prefabs.Get("Prefabs/SearchModal")),
            ("chanceModal", Prefabs.Get("Prefabs/ChanceModal")), ("battleReadyModal", Prefabs.Get("Prefabs/BattleReadyModal")),
            ("meterFreezeModal", Prefabs.Get("Prefabs/MeterFreezeModal")), ("enemyStatusModal", Prefabs.Get("Prefabs/EnemyStatusModal")),
            ("encountBanner", Prefabs.Get("Prefabs/EnemyEncountBanner")), ("absorbBanner", Prefabs.Get("Prefabs/AbsorbBanner")),
            ("battleEventBanner", Prefabs.Get("Prefabs/BossBattleBanner")), ("conditionEventBanner", Prefabs.Get("Prefabs/ConditionEventBanner")),
            ("hideModeBanner", Prefabs.Get("Prefabs/HideModeBanner")), ("hideSuccessBanner", Prefabs.Get("Prefabs/HideGoodBanner")),
            ("obtainEventNormal", Prefabs.Get("Prefabs/ObtainCharaEventNormal")), ("obtainEventRare", Prefabs.Get("Prefabs/ObtainCharaEventRare")),
            ("obtainEventSuperRare", Prefabs.Get("Prefabs/ObtainCharaEventSuperRare")));
        var tutorials = B.Add<TutorialModalGenerator>(controller, ("tutorialModal", Prefabs.Get("Prefabs/TutorialModal")));

        var buttons = Nested("GameButton");
        B.Set(buttons, "hideButton", hideButton);
        B.Set(buttons, "menuButoon", menuButton);
        B.Set(buttons, "stageSelectButton", stageSelectButton);
        B.Set(buttons, "stageSelectTextButton", stageSelectTextButton);
        B.Set(buttons, "collectionButton", collectionButton);
        B.Set(buttons, "questButton", questButton);
        B.Set(buttons, "questTextButton", questTextButton);
        var meterInfo = Nested("EnemyMeterInfo");
        B.Set(meterInfo, "enemyMeter", enemyMeter);
        B.Set(meterInfo, "meterFreezeLabel", freezeLabel);
        B.Set(meterInfo, "meterFreeezText", freezeText);
        B.Set(meterInfo, "bossIconManager", bossIcons);
        B.Set(meterInfo, "meterIconSprite", meterIcon);
        B.Set(meterInfo, "resurrectionAlart", resurrectionAlert);

        B.Add<SearchGameSceneController>(controller, ("defaultCamera", camera), ("buttons", buttons), ("enemyMeterInfo", meterInfo),
            ("meterPower", 3u), ("modalGenerator", modals), ("tutorialModalGenerator", tutorials), ("buddyScoreViewer", scoreViewer),
            ("inputGuard", inputGuard), ("rewardEffectViewer", rewardEffect), ("idlePanel", idlePanel), ("uiCurtain", uiCurtain),
            ("adsCurtain", adsCurtain), ("enemyApproachAnimation", enemyApproach), ("hideStartAnimation", hideStart),
            ("searchStartAnimation", searchStart), ("searchFinishAnimation", searchFinish));
    }

    static ToyBox.UIButton Button(string name, GameObject parent, string sprite, string label)
    {
        var button = B.Button(name, parent, sprite);
        B.Text("Label", button.gameObject, label);
        return button;
    }

    static SpriteAtlasViewer AtlasImage(string name, GameObject parent, SpriteAtlas atlas, string sprite) =>
        B.Add<SpriteAtlasViewer>(B.Image(name, parent, sprite).gameObject, ("spriteAtlas", atlas), ("spriteName", sprite));

    static UnityEngine.UI.Image PopIcon(string name, GameObject parent, string sprite)
    {
        var icon = B.Image(name, parent, sprite);
        icon.gameObject.SetActive(false);
        return icon;
    }

    // A full-screen blocker, off until the controller raises it.
    static GameObject Curtain(string name, GameObject parent)
    {
        var curtain = B.Cover(name, parent);
        curtain.SetActive(false);
        return curtain;
    }

    // A one-shot animation (hidden until played) whose clip ends with the OnAnimationEnd event, or a loop.
    static AnimationCallBackSender Animation(string name, GameObject parent, string sprite, float length, bool loop = false, params AnimationEvent[] events)
    {
        var go = B.Image(name, parent, sprite).gameObject;
        var animator = go.GetComponent<Animator>() ?? go.AddComponent<Animator>();
        var all = new List<AnimationEvent>(events);
        if (!loop) all.Add(new AnimationEvent { time = length, functionName = "OnAnimationEnd" });
        // Unity's Animator has no AddState method and takes its states and clip events from an
        // Animator Controller asset; this stub's Animator is given the state, its length and its
        // events directly in this call.
        animator.AddState(name, length, loop ? name : null, all.ToArray());
        go.SetActive(false);
        return B.Add<AnimationCallBackSender>(go);
    }

    // SearchGameSceneController's private serializable classes (GameButton, EnemyMeterInfo).
    static object Nested(string name) =>
        Activator.CreateInstance(typeof(SearchGameSceneController).GetNestedType(name, BindingFlags.NonPublic), true);
}
