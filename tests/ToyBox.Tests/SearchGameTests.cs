/*
 * Drives the SearchGame scene end to end. Each test starts a player on its own PlayerPrefs file
 * through TestServer, sends tap and wait commands through Player, and checks the screen text,
 * saved ProtectedPlayerPrefs values, UserData flags and the server's replies. NewReturningPlayer
 * prepares the account on the server before EnterSearchGame starts the player, so the tutorial
 * flag and the dust are already set when the title is left. SetFurniture has to run after the
 * scene is entered, because it finds the furniture in the loaded room, and before the tap it is
 * meant to decide. The last test builds an EnemyMeter by hand instead of loading the scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace ToyBox.Tests
{
    /// <summary>
    /// The SearchGame scene played through the player's commands against the server stand-in: the first visit's
    /// tutorial, a search round, resuming, and the rules around a tap (characters, conditions, meter, navigation).
    /// </summary>
    public class SearchGameTests
    {
        /// <summary>
        /// Path prefixes joined to object names, both for EngineHost.Find and inside tap commands;
        /// Room is the name of the instantiated room object.
        /// </summary>
        const string SafeArea = "Canvas/SafeArea/";
        const string Room = "GameRoom00(Clone)/";

        /// <summary>
        /// NewReturningPlayer sets this from the new user, and EnterSearchGame replaces it with the
        /// token UserData holds once the player is running. Stock and the status query in the
        /// key-character test send it to the server.
        /// </summary>
        string token;

        // A player with an account, the story seen and 100 dust, on a PlayerPrefs file of its own.
        string NewReturningPlayer()
        {
            (var prefs, _, token) = TestServer.NewUser();
            // With the tutorial flag set on the server, the title tap leads to SearchGame instead
            // of the Story.
            TestServer.Post("user/updatetutorialflag", JsonSerializer.Serialize(new { auth_token = token }));
            // The 100 dust is the starting value that the first test reads in the header's
            // BuddyCount and that the round's total range is built on.
            TestServer.Post("search/updatehokori", JsonSerializer.Serialize(new { auth_token = token, hokori = 100 }));
            return prefs;
        }

        // From the start through the title into SearchGame; gameTutorialSeen skips the first visit's tutorial.
        void EnterSearchGame(string prefs, bool gameTutorialSeen)
        {
            // Starting on the returned prefs file makes the player log in as the user just
            // prepared.
            TestServer.StartPlayer(prefs);
            Player.Execute("wait 5");
            // The token is read after the wait, so it is the one the running player actually
            // holds.
            token = Singleton<UserData>.Instance.userInfo.AuthToken;
            // Only the in-memory flag is set, before the tap that loads SearchGame. With it false,
            // the first test expects the game tutorial to open on entry.
            if (gameTutorialSeen) Singleton<UserData>.Instance.userTutorialInfo.DoneAboutGameCommon = true;
            Player.Execute("tap Canvas/SafeArea/TapArea");
            Player.Execute("wait 3");
            // The active scene name is the SCENE_ prefix plus the enum name. The test stops here
            // if the tap led elsewhere, for example to Story.
            Assert.Equal(Define.SCENE_ + GameScene.SearchGame, SceneManager.GetActiveScene().name);
        }

        // Replaces what the server gave a furniture, so that its roll is certain.
        static void SetFurniture(int id, int defaultCondition, FurnitureModel.ConditionInfo change, params FurnitureModel.CharacterInfo[] charas)
        {
            // Initialize replaces the model on the loaded FurnitureN object. The character list
            // comes from the params array, so a call with no characters leaves the furniture
            // holding none.
            EngineHost.Find(Room + "Furniture" + id).GetComponent<FurnitureController>()
                .Initialize(new FurnitureModel(id, 5, 20, defaultCondition, change, charas.ToList()));
        }

        static void CloseTutorial(string title)
        {
            // The title is checked first. Then Next is tapped for as long as TapClose stays
            // hidden, so the helper works for a tutorial of any page count.
            Assert.Contains("TutorialModal(Clone)/Panel/Title \"" + title + "\"", Player.Screen());
            while (!Shown("TutorialModal(Clone)/Panel/TapClose")) Player.Execute("tap TutorialModal(Clone)/Panel/NextButton");
            Player.Execute("tap TutorialModal(Clone)/Panel/TapClose");
        }

        /// <summary>
        /// The three search tests below expect 3 per search, so one, two and three searches read 3,
        /// 6 and 9.
        /// </summary>
        static int Meter => EngineHost.Find(SafeArea + "EnemyMeter").GetComponent<EnemyMeter>().CurrentGaugeCount;
        /// <summary>
        /// This is false both for a missing object and for one inactive in the hierarchy, so a
        /// destroyed modal and a hidden panel read the same.
        /// </summary>
        static bool Shown(string path) => EngineHost.Find(path) != null && EngineHost.Find(path).activeInHierarchy;
        /// <summary>
        /// -1 marks a key that was never written, which keeps it apart from a saved 0.
        /// </summary>
        static int Saved(string key) => ProtectedPlayerPrefs.GetInt(key, -1);

        int Stock(int charaId)
        {
            // Asks the server for the book and returns chara_stock of the entry with that id.
            // First throws when the book has no such character, so a missing entry fails the test
            // too.
            using var book = JsonDocument.Parse(TestServer.Post("user/getbookinfo", JsonSerializer.Serialize(new { auth_token = token })));
            return book.RootElement.GetProperty("action").GetProperty("book").EnumerateArray()
                .First(c => c.GetProperty("m_chara_id").GetInt32() == charaId).GetProperty("chara_stock").GetInt32();
        }

        [Fact]
        public void First_visit_pages_through_the_game_tutorial_then_plays_the_search_start()
        {
            // With gameTutorialSeen false, the game tutorial opens as soon as the scene is
            // entered.
            EnterSearchGame(NewReturningPlayer(), gameTutorialSeen: false);

            var screen = Player.Screen();
            Assert.Contains(SafeArea + "Header/BuddyCount \"100\"", screen);
            // While the tutorial is pending, the screen already has the search layout: meter and
            // hide button shown, idle panel hidden.
            Assert.True(Shown(SafeArea + "EnemyMeter") && Shown(SafeArea + "HideButton") && !Shown(SafeArea + "IdlePanel"));
            Assert.True(Shown(Room + "Furniture1/Navigation") && Shown(Room + "Furniture5/Navigation"));
            Assert.Contains("TutorialModal(Clone)/Panel/Contents/Content_0 image:tutorial_01_1", screen);
            // The first page offers neither a way back nor a close.
            Assert.False(Shown("TutorialModal(Clone)/Panel/PrevButton") || Shown("TutorialModal(Clone)/Panel/TapClose"));

            Player.Execute("tap TutorialModal(Clone)/Panel/NextButton");
            // Next followed by Prev lands back on the first page, Content_0.
            Player.Execute("tap TutorialModal(Clone)/Panel/PrevButton");
            Assert.Contains("Contents/Content_0 image:tutorial_01_1", Player.Screen());
            Player.Execute("tap TutorialModal(Clone)/Panel/NextButton");
            Player.Execute("tap TutorialModal(Clone)/Panel/NextButton");
            screen = Player.Screen();
            // After two Next taps the third page, Content_2, is shown. It has no Next, and the
            // search start animation waits for the close.
            Assert.Contains("Contents/Content_2 image:tutorial_01_3", screen);
            Assert.DoesNotContain("NextButton", screen);
            Assert.DoesNotContain("SearchStartAnimation", screen);

            var output = Player.Execute("tap TutorialModal(Clone)/Panel/TapClose");
            // Closing the last page plays the shine sound and starts the search start animation
            // under a curtain.
            Assert.Contains("[Audio] play shine volume", output);
            Assert.True(Shown(SafeArea + "SearchStartAnimation") && Shown(SafeArea + "UICurtain"));
            Player.Execute("wait 1.6");
            // 1.6 s later the animation, the curtain and the modal are all gone.
            Assert.False(Shown(SafeArea + "SearchStartAnimation") || Shown(SafeArea + "UICurtain") || Shown("TutorialModal(Clone)"));
            Assert.True(Singleton<UserData>.Instance.userTutorialInfo.DoneAboutGameCommon);
            // The phase the scene saves is read back from ProtectedPlayerPrefs, with an empty
            // default if it was never saved.
            Assert.Equal("SearchPhase", ProtectedPlayerPrefs.GetString(Define.LOCAL_NOW_PHASE, ""));
        }

        [Fact]
        public void A_search_round_finds_dust_a_new_character_and_a_new_condition()
        {
            EnterSearchGame(NewReturningPlayer(), gameTutorialSeen: true);
            // With the game tutorial already seen, the scene opens on the idle panel and the stage
            // select button instead of the search layout.
            Assert.True(Shown(SafeArea + "IdlePanel") && Shown(SafeArea + "Header/StageSelectButton") && !Shown(SafeArea + "HideButton"));

            // QuestButton starts the search. After 1.6 s the idle panel is gone and the collection
            // button and navigation are shown.
            Player.Execute("tap " + SafeArea + "IdlePanel/QuestButton");
            Player.Execute("wait 1.6");
            Assert.False(Shown(SafeArea + "IdlePanel"));
            Assert.True(Shown(SafeArea + "HideButton") && Shown(SafeArea + "Header/CollectionButton") && Shown(Room + "Furniture2/Navigation"));

            // Furniture 2 surely holds 101 (rarity 1, not a key character) and turns the normal condition into しっとり.
            SetFurniture(2, 1, new FurnitureModel.ConditionInfo(1, 2), new FurnitureModel.CharacterInfo(101, 100, 1));
            Player.Execute("tap " + Room + "Furniture2");
            // The tap raises InputGuard right away, before any reward is shown.
            Assert.True(Shown(SafeArea + "InputGuard"));
            // The guard takes the pointer while a search runs: a second furniture starts no search of its own.
            Assert.Contains("blocked by " + SafeArea + "InputGuard", Player.Execute("tap " + Room + "Furniture3"));
            Player.Execute("wait 1.2");
            // 1.2 s in, the player icon sits at (300, 300). The saved X of 300 is checked at the
            // end.
            Assert.Contains(SafeArea + "RewardEffect/PlayerIcon/Position pos=(300, 300, 0)", Player.Screen());
            // Only the tapped furniture loses its navigation.
            Assert.False(Shown(Room + "Furniture2/Navigation"));
            int total = Saved(Define.LOCAL_TOTAL_BUDDYNUM);
            // Starting from 100 dust, a total between 105 and 120 means this search found between
            // 5 and 20.
            Assert.InRange(total, 105, 120);
            // The server already counts one 101 at this point, before any of the obtain events
            // have played.
            Assert.Equal(1, Stock(101));

            Player.Execute("wait 1.6");
            var screen = Player.Screen();
            // By the next 1.6 s the header shows the same total that was saved.
            Assert.Contains(SafeArea + "Header/BuddyCount \"" + total + "\"", screen);
            // 101 was not owned before, so the normal obtain event plays with the expected
            // character name.
            Assert.Contains("ObtainCharaEventNormal(Clone)/CharaName \"リモコンほこるん\"", screen);
            Player.Execute("wait 2.4");
            // The condition banner follows the obtain event 2.4 s later.
            Assert.Contains("ConditionEventBanner(Clone)/Furniture image:furniture_1_2", Player.Screen());
            Player.Execute("wait 2");
            // 2 s after that, the condition modal describes the new condition.
            Assert.Contains("ConditionModal(Clone)/Panel/Description \"しっとり\"", Player.Screen());
            Player.Execute("tap ConditionModal(Clone)/Panel/CloseButton");
            // After the modal closes, the reward icon shows condition_02, which furniture 2 turned
            // the normal condition into.
            Assert.Contains(SafeArea + "RewardEffect/ConditionIcon image:condition_02", Player.Screen());
            // This is the player's first condition, so the condition tutorial opens next.
            CloseTutorial("ほこるんの状態");
            Player.Execute("wait 0.6");

            // One search fills 3 on the meter. The guard is lifted only once the events and the
            // tutorial are over.
            Assert.Equal(3, Meter);
            Assert.False(Shown(SafeArea + "InputGuard"));
            Assert.True(Singleton<UserData>.Instance.userTutorialInfo.DoneFirstCondition);
            // Stage 1's possession rate now counts the one character found.
            Assert.Equal(1, Singleton<UserData>.Instance.userStatus.userPossessionRate.Find(r => r.stageId == 1).userCharaNum);
            // What the tap saved: the next dust, condition, meter and the player at the furniture.
            Assert.Equal((2, 3, 3), (Saved(Define.LOCAL_HOKORI_CONDITION), Saved(Define.LOCAL_HOKORIN_CONDITION_COUNT), Saved(Define.LOCAL_ENEMEY_METER)));
            // The saved X matches the 300 the player icon moved to.
            Assert.Equal(300f, ProtectedPlayerPrefs.GetFloat(Define.LOCAL_PLAYER_POS_X, 0f));
            // The scene controller's running total agrees with the saved total.
            Assert.Equal(total, ((SearchGameSceneController)UnityEngine.Object.FindObjectOfType<SearchGameSceneController>()).TotalBuddyCount);
        }

        [Fact]
        public void Leaving_and_coming_back_resumes_the_saved_search()
        {
            var prefs = NewReturningPlayer();
            EnterSearchGame(prefs, gameTutorialSeen: true);
            Player.Execute("tap " + SafeArea + "IdlePanel/QuestButton");
            Player.Execute("wait 1.6");
            // From the normal condition, furniture 3 gives condition 3 and no character, so the
            // round ends with a condition change and no obtain event.
            SetFurniture(3, 1, new FurnitureModel.ConditionInfo(1, 3));
            Player.Execute("tap " + Room + "Furniture3");
            // A single 6.5 s wait covers the reward and the banner and reaches the condition
            // modal.
            Player.Execute("wait 6.5");
            Player.Execute("tap ConditionModal(Clone)/Panel/CloseButton");
            CloseTutorial("ほこるんの状態");
            Player.Execute("wait 0.6");
            int total = Saved(Define.LOCAL_TOTAL_BUDDYNUM);

            // Captures total and checks that the header, condition icon, player position, meter
            // and search layout all came back as saved, with no tutorial reopened.
            void AssertResumed()
            {
                var screen = Player.Screen();
                Assert.Contains(SafeArea + "Header/BuddyCount \"" + total + "\"", screen);
                Assert.Contains(SafeArea + "RewardEffect/ConditionIcon image:condition_03", screen);
                Assert.Contains(SafeArea + "RewardEffect/PlayerIcon/Position pos=(-300, -200, 0)", screen);
                Assert.Equal(3, Meter);
                Assert.True(Shown(SafeArea + "HideButton") && !Shown(SafeArea + "IdlePanel") && !Shown("TutorialModal(Clone)"));
            }

            // To the collection and back.
            Player.Execute("tap " + SafeArea + "Header/CollectionButton");
            // After 2 s the Collection scene is active, which shows the header button left
            // SearchGame.
            Player.Execute("wait 2");
            Assert.Equal(Define.SCENE_ + GameScene.Collection, SceneManager.GetActiveScene().name);
            Player.Execute("tap Canvas/SafeArea/BackButton");
            Player.Execute("wait 2");
            // The same checks run after coming back from Collection.
            AssertResumed();

            // The resumed search goes on: the kept condition counts down without a banner.
            SetFurniture(1, 1, null);
            // Furniture 1 here makes no condition change and gives the normal condition, which
            // keeps condition 3.
            Player.Execute("tap " + Room + "Furniture1");
            Player.Execute("wait 3");
            // A kept condition shows no banner.
            Assert.False(Shown("ConditionEventBanner(Clone)"));
            // The meter reads 6, so the 3 saved before leaving carried over and this search added
            // 3.
            Assert.Equal(6, Meter);
            // Condition 3 is still saved, and its count has gone from 3 to 2.
            Assert.Equal((3, 2), (Saved(Define.LOCAL_HOKORI_CONDITION), Saved(Define.LOCAL_HOKORIN_CONDITION_COUNT)));
        }

        [Fact]
        public void An_owned_character_shows_its_icon_and_a_key_character_its_tutorial_once()
        {
            EnterSearchGame(NewReturningPlayer(), gameTutorialSeen: true);
            // The meter tutorial is marked as seen, so the third search reaching 9 opens no
            // tutorial and the last checks can expect none.
            Singleton<UserData>.Instance.userTutorialInfo.DoneAboutMeterCommon = true;
            Player.Execute("tap " + SafeArea + "IdlePanel/QuestButton");
            Player.Execute("wait 1.6");

            // Key character 100 (notification key 1 of the living room): obtain event, then its tutorial, then the flag.
            SetFurniture(1, 1, null, new FurnitureModel.CharacterInfo(100, 100, 1));
            Player.Execute("tap " + Room + "Furniture1");
            Player.Execute("wait 2.2");
            // 100 is new to the player, so its normal obtain event plays with the expected name.
            Assert.Contains("ObtainCharaEventNormal(Clone)/CharaName \"クッションほこるん\"", Player.Screen());
            Player.Execute("wait 3");
            // The key character tutorial follows the obtain event. CloseTutorial checks its title.
            CloseTutorial("鍵のほこるん");
            Player.Execute("wait 0.6");
            Assert.True(Singleton<UserData>.Instance.userTutorialInfo.DoneFirstGetKeyChara);
            Assert.True(Singleton<UserData>.Instance.userStatus.keyCharaDatas.Find(k => k.keyCharaId == 100).possessionFlag);
            // The server's user_key_chara now has 1 for character 100.
            using (var status = JsonDocument.Parse(TestServer.Post("user/getuserstatus", JsonSerializer.Serialize(new { auth_token = token }))))
                Assert.Equal(1, status.RootElement.GetProperty("action").GetProperty("user_key_chara").GetProperty("100").GetInt32());

            // The same character again: owned, so only its icon pops; the server counts a second one.
            Player.Execute("tap " + Room + "Furniture1");
            Player.Execute("wait 1.5");
            // For an owned character only the icon pops, 1.5 s after the tap.
            Assert.Contains(SafeArea + "RewardEffect/Icons/CharaIcon image:chara_100", Player.Screen());
            Player.Execute("wait 1");
            // One second later there is still no obtain event, and the server's stock for 100 has
            // gone from 1 to 2.
            Assert.DoesNotContain("ObtainCharaEvent", Player.Screen());
            Assert.Equal(2, Stock(100));

            // Key character 102 (rarity 2): the rare event and no tutorial this time.
            SetFurniture(1, 1, null, new FurnitureModel.CharacterInfo(102, 100, 1));
            Player.Execute("tap " + Room + "Furniture1");
            Player.Execute("wait 2.2");
            // Rarity 2 brings the rare obtain event in place of the normal one.
            Assert.Contains("ObtainCharaEventRare(Clone)", Player.Screen());
            Player.Execute("wait 3.6");
            // DoneFirstGetKeyChara was set by the first key character, so no tutorial opens for
            // 102, and the guard is lifted.
            Assert.False(Shown("TutorialModal(Clone)") || Shown(SafeArea + "InputGuard"));
            // Three searches make 9 on the meter.
            Assert.Equal(9, Meter);
        }

        [Fact]
        public void The_meter_tutorial_waits_for_nine_and_the_navigation_comes_back_after_a_pause()
        {
            EnterSearchGame(NewReturningPlayer(), gameTutorialSeen: true);
            Player.Execute("tap " + SafeArea + "IdlePanel/QuestButton");
            Player.Execute("wait 1.6");
            // Furniture 5 holds no characters and changes no condition, so each tap only adds to
            // the meter.
            SetFurniture(5, 1, null);

            for (int search = 1; search <= 3; search++)
            {
                // No tutorial is open before any of the first three taps, so the meter tutorial
                // waits for the meter to reach 9.
                Assert.False(Shown("TutorialModal(Clone)"));
                Player.Execute("tap " + Room + "Furniture5");
                Player.Execute("wait 2.6");
            }
            Assert.Equal(9, Meter);
            // At 9 the meter tutorial opens. Closing it sets DoneAboutMeterCommon.
            CloseTutorial("おそうじロボのメーター");
            Assert.True(Singleton<UserData>.Instance.userTutorialInfo.DoneAboutMeterCommon);

            // The navigation stays away for ON_NAVIGATION_TIME seconds after the last tap, and each tap restarts that.
            Player.Execute("wait 10");
            // This tap comes 10 s into the navigation's pause, and it starts the pause again.
            Player.Execute("tap " + Room + "Furniture5");
            Player.Execute("wait 2.6");
            // Another search at 12 on the meter opens no second meter tutorial.
            Assert.False(Shown("TutorialModal(Clone)"));
            Player.Execute("wait 12");
            // 14.6 s after the last tap the navigation is still away. Together with the earlier 10
            // s, that shows the first tap's pause did not carry over.
            Assert.False(Shown(Room + "Furniture1/Navigation"));
            Player.Execute("wait 2");
            // By 16.6 s the navigation is back on both furniture 1 and furniture 5.
            Assert.True(Shown(Room + "Furniture1/Navigation") && Shown(Room + "Furniture5/Navigation"));
        }

        [Fact]
        public void The_meter_stops_at_twenty_eight_and_warns_from_twenty()
        {
            // Tweens from earlier tests are killed and the host is reset, so nothing else acts on
            // this meter.
            DG.Tweening.DOTween.KillAll();
            EngineHost.Reset();
            var go = new GameObject("EnemyMeter");
            var gauge = new GameObject("Gauge").AddComponent<Image>();
            var alert = new GameObject("Alert");
            var meter = go.AddComponent<EnemyMeter>();
            // The private fields are set by reflection because the meter is built without its
            // prefab. The names have to match EnemyMeter's fields.
            typeof(EnemyMeter).GetField("gaugeImage", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(meter, gauge);
            typeof(EnemyMeter).GetField("alertObject", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(meter, alert);

            var results = new List<bool>();
            meter.SetGaugeCount(19);
            // At 19 the alert is off. Adding 1 to make 20 turns it on.
            Assert.False(alert.activeSelf);
            meter.AddGauge(1, results.Add);
            Assert.True(alert.activeSelf);
            // Adding 20 more would make 40. The meter stops at 28 instead.
            meter.AddGauge(20, results.Add);
            EngineHost.Run(0.6f);
            // the earlier tween was killed: only the last addition answers, and it is full
            Assert.Equal(new[] { true }, results);
            Assert.Equal(28, meter.CurrentGaugeCount);
            // At 28 the gauge is completely filled.
            Assert.Equal(1f, gauge.fillAmount, 3);

            // a full meter takes no more and does not answer
            meter.AddGauge(3, results.Add);
            EngineHost.Run(0.6f);
            // Adding 3 to a full meter produces no second callback.
            Assert.Single(results);
            meter.GaugeReset();
            // GaugeReset sets the count to 0, turns the alert off and empties the gauge.
            Assert.Equal((0, false, 0f), (meter.CurrentGaugeCount, alert.activeSelf, gauge.fillAmount));
        }
    }
}
