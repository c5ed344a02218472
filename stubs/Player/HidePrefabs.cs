// Stand-in for the Unity player: the hide-mode and boss-battle prefabs (hide modal, the hide-mode banner with its swipe game, the battle banners, the battle-ready, meter-freeze and chance modals).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

[PlayerPart]
public static class HidePrefabs
{
    public static void Register()
    {
        // Asks whether to hide in the drum; the time is the seconds the enemy meter leaves.
        Prefabs.Register("Prefabs/HideModal", () =>
        {
            var modal = B.Modal<HideModal>("HideModal", out var panel);
            B.Set(modal, "timeText", B.Text("Time", panel));
            B.Set(modal, "yesButton", B.Button("YesButton", panel, "button_yes"));
            B.Set(modal, "closeButton", B.Button("NoButton", panel, "button_no"));
            return modal.gameObject;
        });

        Prefabs.Register("Prefabs/HideModeBanner", HideModeBanner);

        Prefabs.Register("Prefabs/HideGoodBanner", () => Banner<HideGoodBanner>("HideGoodBanner", "banner_hide_good").gameObject);
        Prefabs.Register("Prefabs/EnemyEncountBanner", () => Banner<EnemyEncountBanner>("EnemyEncountBanner", "banner_enemy_encount").gameObject);

        Prefabs.Register("Prefabs/AbsorbBanner", () =>
        {
            var banner = Banner<AbsorbBanner>("AbsorbBanner", "banner_absorb");
            var root = banner.gameObject;
            B.Set(banner, "originBuddyText", B.Text("OriginBuddy", root));
            B.Set(banner, "lostBuddyText", B.Text("LostBuddy", root));
            B.Set(banner, "absorbedImage", B.Image("Absorbed", root));
            B.Set(banner, "absorbedSprites", Stages(s => B.Sprite("absorbed_buddy_" + s)));
            return root;
        });

        Prefabs.Register("Prefabs/BossBattleBanner", () =>
        {
            var banner = Banner<BossBattleBanner>("BossBattleBanner", "banner_boss_battle");
            var root = banner.gameObject;
            B.Set(banner, "buddyPowerText", B.Text("BuddyPower", root));
            B.Set(banner, "enemyPowerText", B.Text("EnemyPower", root));
            B.Set(banner, "enemyImage", B.Image("Enemy", root));
            B.Set(banner, "enemySpriteAtlas", Resources.Load<SpriteAtlas>(Define.SPRITEATLAS_PATH + "Enemy"));
            B.Set(banner, "enemyTextureNames", Stages(s => "enemy_0" + s));
            B.Set(banner, "winObject", B.Image("Win", root, "battle_win"));
            B.Set(banner, "loseObject", B.Image("Lose", root, "battle_lose"));
            return root;
        });

        Prefabs.Register("Prefabs/BattleReadyModal", () =>
        {
            var modal = B.Modal<BattleReadyModal>("BattleReadyModal", out var panel);
            B.Set(modal, "buddyPowerText", B.Text("BuddyPower", panel));
            B.Set(modal, "enemyNameText", B.Text("EnemyName", panel));
            B.Set(modal, "enemyPowerText", B.Text("EnemyPower", panel));
            B.Set(modal, "battleButton", B.Button("BattleButton", panel, "button_battle"));
            B.Set(modal, "cancelButton", B.Button("CancelButton", panel, "button_cancel"));
            return modal.gameObject;
        });

        Prefabs.Register("Prefabs/MeterFreezeModal", () =>
        {
            var modal = B.Modal<MeterFreezeModal>("MeterFreezeModal", out var panel);
            B.Set(modal, "modalBossImage", B.Image("BossImage", panel));
            B.Set(modal, "closeButton", B.Button("CloseButton", panel, "button_ok"));
            return modal.gameObject;
        });

        // The yes/no modal that offers the rewarded ad after a lost battle (GameModalGenerator sets its words).
        Prefabs.Register("Prefabs/ChanceModal", () => CommonPrefabs.YesNoModal("ChanceModal"));
    }

    // The swipe game: the area to rub (swipes, and press/release for the guide), the dust turning in the drum,
    // the hide meter, the enemy meter filling with the countdown, the guide and the creatures closing in.
    static GameObject HideModeBanner()
    {
        var root = B.Canvas("HideModeBanner");
        var area = B.Image("SwipeArea", root, "hide_swipe_area").gameObject;
        B.Add<SwipeArea>(area);
        var buddies = B.Image("Buddies", root, "hide_buddies");
        var effect = B.Image("HideEffect", root, "hide_effect").gameObject;
        effect.SetActive(false);

        var meter = B.UI("HideMeter", root);
        var gauge = B.Image("Gauge", meter, "hide_meter_gauge");
        gauge.rectTransform.sizeDelta = new Vector2(600f, 40f);
        B.Add<HideMeter>(meter, ("hideGauge", gauge.rectTransform), ("remainingValueText", B.Text("RemainingValue", meter)));

        var enemy = B.UI("EnemyMeter", root);
        var alert = B.Image("Alert", enemy, "enemy_meter_alert").gameObject;
        alert.SetActive(false);
        B.Add<EnemyMeter>(enemy, ("gaugeImage", B.Image("Gauge", enemy, "enemy_meter_gauge")), ("alertObject", alert));

        var countDown = B.Text("CountDown", root);
        B.Add<CountDownText>(countDown.gameObject, ("remainingText", countDown));

        // The guide: the finger rubbing between two arrows, with its words (the hand is switched, the rest fades).
        var guide = B.UI("Navigation", root);
        B.Add<HideModeNavigation>(guide.gameObject, ("navigationArrow_1", Guide(B.Image("Arrow1", guide, "hide_nav_arrow"))),
            ("navigationArrow_2", Guide(B.Image("Arrow2", guide, "hide_nav_arrow"))),
            ("navigationHand", Guide(B.Image("Hand", guide, "hide_nav_hand"), true)),
            ("descriptionFrame", Guide(B.Image("DescriptionFrame", guide, "hide_nav_frame"))),
            ("descriptionText", Guide(B.Text("DescriptionText", guide))), ("subTitleText", Guide(B.Text("SubTitleText", guide))));

        B.Add<HideModeInputController>(root, ("swipeArea", area), ("inputArea", B.Add<ToyBox.UIButton>(area)), ("navigationController", guide),
            ("buddies", buddies.rectTransform), ("hideEffect", effect));

        // Creatures around the drum move in as the hide meter falls.
        var charas = new[] { new Vector2(-300f, 300f), new Vector2(300f, 300f), new Vector2(0f, -400f) }.Select((p, i) =>
        {
            var chara = B.Image("Chara" + (i + 1), root, "hide_chara_0" + (i + 1));
            chara.rectTransform.anchoredPosition = p;
            return B.Add<HideModeCharaController>(chara.gameObject, ("charaRectTransform", chara.rectTransform));
        }).ToList();

        B.Add<HideModeBanner>(root, ("inputController", root), ("hideMeter", meter), ("enemyMeter", enemy), ("countDownText", countDown.gameObject),
            ("hideModeCharaControllers", charas));
        return root;
    }

    // A banner prefab: a Canvas root carrying the banner script T, with its art.
    static T Banner<T>(string name, string sprite) where T : BannerController
    {
        var root = B.Canvas(name);
        B.Image("Banner", root, sprite);
        return root.AddComponent<T>();
    }

    // HideModeNavigation.NavigationGraphic (a private class): the graphic and whether it is switched rather than faded.
    static object Guide(Graphic graphic, bool useSetActive = false)
    {
        var data = Activator.CreateInstance(typeof(HideModeNavigation).GetNestedType("NavigationGraphic", System.Reflection.BindingFlags.NonPublic));
        B.Set(data, "graphic", graphic);
        B.Set(data, "useSetActive", useSetActive);
        return data;
    }

    // One value a stage (stage ids 1..4; the arrays are indexed by stage id - 1).
    static T[] Stages<T>(Func<int, T> make) => Enumerable.Range(1, 4).Select(make).ToArray();
}
