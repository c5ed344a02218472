/*
 * Plays hide mode and the boss battle end to end against the test server. Each test seeds a new
 * user with posted JSON actions, starts the player, drives it with text commands (tap, drag,
 * press, wait, ads) and then checks UI text, components and server state. The helpers build on one
 * another in order: StartSearch, then Hide, then Swipe, with HideAndFight chaining the last two
 * into the battle. Server checks log in again for a fresh token, so they come last in a test.
 * Sharing the Engine collection keeps these tests from running in parallel with others in it.
 */
using System;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace ToyBox.Tests
{
    /// <summary>
    /// Hide mode and the boss battle: the swipe game (HideModeBanner and its parts), a hide that succeeds,
    /// a battle won (the meter freeze, the boss reward) and one lost (the chance modal and the rewarded ad).
    /// </summary>
    [Collection("Engine")]
    public class HideBattleTests
    {
        /// <summary>
        /// Prefab clones get "(Clone)" added to their names, so paths under the instantiated banner
        /// start with this prefix.
        /// </summary>
        const string Banner = "HideModeBanner(Clone)/";
        /// <summary>
        /// The header label that shows the player's dust count on screen.
        /// </summary>
        const string Dust = "Canvas/SafeArea/Header/BuddyCount";

        /// <summary>
        /// Runs the commands in order and joins what each printed, so a test can search one log for
        /// the server calls a step made.
        /// </summary>
        static string Run(params string[] commands) => string.Concat(commands.Select(Player.Execute));
        static string Text(string path) => EngineHost.Find(path).GetComponent<UnityEngine.UI.Text>().text;
        /// <summary>
        /// False both when the object is missing and when it is inactive, so it can safely ask
        /// about modals that have not been created yet.
        /// </summary>
        static bool Shown(string path) => EngineHost.Find(path)?.activeInHierarchy == true;
        static EnemyMeter Meter => EngineHost.Find("Canvas/SafeArea/EnemyMeter").GetComponent<EnemyMeter>();
        /// <summary>
        /// Read live from the scene controller, so tests store it in a local before the battle
        /// changes it.
        /// </summary>
        static int Total => UnityEngine.Object.FindObjectOfType<SearchGameSceneController>().TotalBuddyCount;
        static string Sprite(string path) => EngineHost.Find(path).GetComponent<UnityEngine.UI.Image>().sprite.name;

        static string Post(string endpoint, object action) => TestServer.Post(endpoint, JsonSerializer.Serialize(action));
        /// <summary>
        /// Logs in again by uuid and returns the new action.auth_token; every call is a fresh
        /// login.
        /// </summary>
        static string Token(string uuid) =>
            JsonDocument.Parse(Post("user/login", new { uuid })).RootElement.GetProperty("action").GetProperty("auth_token").GetString();

        /// <summary>
        /// A returning player (tutorial cleared, holding dust, wins over the living room's boss) in a search of the
        /// living room, with every in-game tutorial but the first hide's seen. Returns the uuid.
        /// </summary>
        static string StartSearch(int dust, int wins = 0)
        {
            // The three posts below set the tutorial flag, the dust and the wins on stage 1 before
            // the player starts, so its login loads them.
            var (prefs, uuid, token) = TestServer.NewUser();
            Post("user/updatetutorialflag", new { auth_token = token });
            Post("search/updatehokori", new { auth_token = token, hokori = dust });
            Post("search/updateuserbattle", new { auth_token = token, stage_id = 1, win_num = wins });
            TestServer.StartPlayer(prefs);
            // Gives the player time to start up before its UserData singleton is edited.
            Player.Execute("wait 5");
            var seen = Singleton<UserData>.Instance.userTutorialInfo;
            // Marks only these four tutorials as done on the client, which leaves the first hide's
            // tutorial to appear in Hide.
            seen.DoneAboutGameCommon = seen.DoneAboutMeterCommon = seen.DoneFirstCondition = seen.DoneFirstGetKeyChara = true;
            // Taps past the title area and then presses the quest button, which starts the search
            // in the living room.
            Run("tap Canvas/SafeArea/TapArea", "wait 3", "tap Canvas/SafeArea/IdlePanel/QuestButton", "wait 2");
            return uuid;
        }

        // The hide button, the first hide's tutorial (its title returned, null if none) and Yes: the swipe game starts.
        static string Hide()
        {
            Run("tap Canvas/SafeArea/HideButton", "wait 0.5");
            // The title is read before the modal closes; the two Next taps and TapClose step
            // through its pages.
            var tutorial = Shown("TutorialModal(Clone)") ? Text("TutorialModal(Clone)/Panel/Title") : null;
            if (tutorial != null) Run("tap TutorialModal(Clone)/Panel/NextButton", "tap TutorialModal(Clone)/Panel/NextButton", "tap TutorialModal(Clone)/Panel/TapClose");
            // Yes confirms the hide, and the two-second wait lets the swipe game come up.
            Run("tap HideModal(Clone)/Panel/YesButton", "wait 2");
            return tutorial;
        }

        // Swipes until the hide meter is empty.
        static void Swipe()
        {
            // Drags of 60 go on while the banner is shown, which ends once the hide meter is
            // empty; the cap of 50 stops the loop if the banner never closes.
            for (int i = 0; i < 50 && Shown("HideModeBanner(Clone)"); i++) Player.Execute("drag " + Banner + "SwipeArea 60 0");
        }

        // A hide to its success, then the fight: the boss battle banner runs.
        static void HideAndFight()
        {
            Hide();
            Swipe();
            // The first 2.1 s lets the success banner give way to the battle modal, and the second
            // lets the boss battle banner run after BattleButton.
            Run("wait 2.1", "tap BattleReadyModal(Clone)/Panel/BattleButton", "wait 2.1");
        }

        // A search of the first furniture, to the end of its meter step (the input guard drops).
        static void Search()
        {
            Player.Execute("tap GameRoom00(Clone)/Furniture1");
            // Fails the test if the input guard is still up after 20 seconds.
            Assert.True(EngineHost.RunUntil(() => !Shown("Canvas/SafeArea/InputGuard"), 20f));
        }

        // What the server holds for the user (a new login, so only at the end of a test).
        static JsonElement Server(string uuid, string endpoint) =>
            JsonDocument.Parse(Post(endpoint, new { auth_token = Token(uuid), stage_id = 1 })).RootElement.GetProperty("action");
        static int ServerDust(string uuid) => Server(uuid, "user/getuserstatus").GetProperty("user_data").GetProperty("user_hokori_num").GetInt32();
        static int ServerWins(string uuid) => Server(uuid, "search/getstageinfo").GetProperty("user_battle").GetProperty("battle_win_num").GetInt32();

        [Fact]
        public void Swipes_lower_the_hide_meter_with_level_ups_and_each_second_of_the_countdown_fills_the_enemy_meter()
        {
            TestServer.StartPlayer();
            SceneManager.Register("HideTest", () => { });
            SceneManager.LoadScene("HideTest");
            // The banner prefab is instantiated by itself in the empty HideTest scene, so only its
            // own counts drive it.
            var banner = UnityEngine.Object.Instantiate(Prefabs.Get("Prefabs/HideModeBanner")).GetComponent<HideModeBanner>();
            (bool success, int remaining)? result = null;
            banner.BuddyCount = 100;     // level data from 50 dust: 6 a swipe, +2 every 5 swipes, 4 a second
            banner.EnemyMeterCount = 20; // 28 - 20 = 8 seconds
            // The result stays null until the banner ends and passes its success flag and
            // remaining hide meter.
            banner.OnFinished = (s, r) => result = (s, r);
            banner.Show();
            var enemyGauge = EngineHost.Find(Banner + "EnemyMeter").GetComponent<EnemyMeter>();
            // The countdown is shown with two digits.
            Assert.Equal("08", Text(Banner + "CountDown"));

            for (int i = 0; i < 5; i++) Player.Execute("drag " + Banner + "SwipeArea 40 0");
            // The meter starts at 100 and loses 32, because the fifth swipe is the first at the
            // raised level.
            Assert.Equal("68", Text(Banner + "HideMeter/RemainingValue")); // 4 × 6 + 8
            Player.Execute("drag " + Banner + "SwipeArea 5 0");              // too short to count
            Assert.Equal("68", Text(Banner + "HideMeter/RemainingValue"));

            // the guide goes while the finger is down and comes back when it is lifted
            Run("press " + Banner + "SwipeArea", "wait 1");
            // Pressing and holding for a second hides the hand and the arrow; releasing brings
            // them back.
            Assert.False(Shown(Banner + "Navigation/Hand"));
            Assert.False(Shown(Banner + "Navigation/Arrow1"));
            Player.Execute("release " + Banner + "SwipeArea");
            Assert.True(Shown(Banner + "Navigation/Hand"));
            Assert.True(Shown(Banner + "Navigation/Arrow1"));

            // The held second counted down once: 08 became 07, the enemy meter rose from 20 to 21
            // and the hide meter fell from 68 to 64.
            Assert.Equal("07", Text(Banner + "CountDown"));
            Assert.Equal(21, enemyGauge.CurrentGaugeCount);
            Assert.Equal("64", Text(Banner + "HideMeter/RemainingValue"));   // one automatic fall of 4

            // Eight more seconds run the countdown out without any swiping.
            Player.Execute("wait 8");
            Assert.Equal((false, 36), result);                                 // time up after 8 falls of 4
            // Once finished, the banner is no longer active.
            Assert.False(Shown("HideModeBanner(Clone)"));
        }

        [Fact]
        public void A_hide_that_succeeds_offers_the_battle_and_declining_saves_the_dust_and_resumes_the_search()
        {
            var uuid = StartSearch(120);
            // The search raises the enemy meter by 3, so the banner's countdown becomes 28 - 3 =
            // 25 seconds.
            Search();
            // Total is saved before the hide so the battle modal's buddy power can be compared
            // with it.
            var dust = Total.ToString();
            Assert.Equal("かくれる", Hide());                                  // the first hide's tutorial
            Assert.Equal("25", Text(Banner + "CountDown"));                    // the meter rose 3 in the search
            Swipe();
            Assert.True(Shown("HideGoodBanner(Clone)"));

            Player.Execute("wait 2.1");
            // The battle modal shows the player's dust as power, against the living room's first
            // boss at 50.
            Assert.Equal(dust, Text("BattleReadyModal(Clone)/Panel/BuddyPower"));
            Assert.Equal("おそうじロボ・ミニ", Text("BattleReadyModal(Clone)/Panel/EnemyName"));
            Assert.Equal("50", Text("BattleReadyModal(Clone)/Panel/EnemyPower"));
            // Declining the battle empties the enemy meter, brings back the hide button and puts
            // the local phase back to SearchPhase.
            Run("tap BattleReadyModal(Clone)/Panel/CancelButton", "wait 0.5");
            Assert.Equal(0, Meter.CurrentGaugeCount);
            Assert.True(Shown("Canvas/SafeArea/HideButton"));
            Assert.Equal("SearchPhase", ProtectedPlayerPrefs.GetString("localNowPhase", ""));
            // The server holds the dust total from before the hide, so declining stored it.
            Assert.Equal(int.Parse(dust), ServerDust(uuid));
        }

        [Fact]
        public void A_won_battle_freezes_the_meter_counts_the_victory_and_returns_to_the_start()
        {
            var uuid = StartSearch(120);
            HideAndFight();
            // The player's 120 beats the boss's 50, so the Win part of the banner is shown.
            Assert.Equal("120", Text("BossBattleBanner(Clone)/BuddyPower"));
            Assert.True(Shown("BossBattleBanner(Clone)/Win"));
            Player.Execute("wait 2");
            Assert.Equal("freeze_label_01", Sprite("MeterFreezeModal(Clone)/Panel/BossImage"));
            // The output of closing the freeze modal has to include the battle update post.
            var output = Run("tap MeterFreezeModal(Clone)/Panel/CloseButton", "wait 2.5");
            Assert.Contains("search/updateuserbattle", output);
            Assert.True(Shown("Canvas/SafeArea/IdlePanel"));
            Assert.True(Shown("Canvas/SafeArea/MeterFreezeText"));
            // A win sets the local freeze count to 7; the next test shows it falling by one each
            // search.
            Assert.Equal(7, ProtectedPlayerPrefs.GetInt("localFreezeCount", 0));
            // One win on the server, and the dust is unchanged at 120.
            Assert.Equal((1, 120), (ServerWins(uuid), ServerDust(uuid)));
        }

        [Fact]
        public void A_frozen_meter_alerts_at_4_revives_at_1_and_then_rises_again()
        {
            StartSearch(120);
            HideAndFight();
            // Closes the freeze modal, returns to idle and starts a new search so the frozen meter
            // can be watched.
            Run("wait 2", "tap MeterFreezeModal(Clone)/Panel/CloseButton", "wait 2.5", "tap Canvas/SafeArea/IdlePanel/QuestButton", "wait 2");
            const string M = "Canvas/SafeArea/EnemyMeter/";
            var gauge = Meter;
            var seen = new System.Collections.Generic.List<string>();
            // Nine searches, each recording freeze count, gauge count, the alert, the freeze label
            // sprite and the meter icon.
            for (int i = 0; i < 9; i++)
            {
                Search();
                seen.Add(gauge.CurrentFreezeConut + ":" + gauge.CurrentGaugeCount + (Shown(M + "ResurrectionAlert") ? " alert" : "") +
                    (Shown(M + "FreezeLabel") ? " " + Sprite(M + "FreezeLabel") : "") + " " + Sprite(M + "MeterIcon"));
            }
            // The count falls 7 to 6, 5, 4 with the gauge held at 0; the alert shows from the
            // fourth search, when the count reads 3, down to 1. At 0 the label changes and the
            // normal icon returns; after that the gauge rises 3 per search, to 3 and then 6.
            Assert.Equal(new[] {
                "6:0 comment02 ui_enemy_meter_icon_down", "5:0 comment02 ui_enemy_meter_icon_down", "4:0 comment02 ui_enemy_meter_icon_down",
                "3:0 alert comment02 ui_enemy_meter_icon_down", "2:0 alert comment02 ui_enemy_meter_icon_down", "1:0 alert comment02 ui_enemy_meter_icon_down",
                "0:0 comment03 ui_enemy_meter_icon", "0:3 ui_enemy_meter_icon", "0:6 ui_enemy_meter_icon" }, seen);
        }

        [Fact]
        public void A_boss_with_a_reward_gives_its_character_when_beaten()
        {
            var uuid = StartSearch(200, wins: 1); // the second boss: power 150, reward 106
            HideAndFight();
            // Closing the freeze modal after this win leads to the reward character's obtain
            // screen.
            Run("wait 2", "tap MeterFreezeModal(Clone)/Panel/CloseButton", "wait 1");
            Assert.Equal("chara_106", Sprite("ObtainCharaEventSuperRare(Clone)/CharaImage"));
            // Six seconds let the reward sequence end before idle is checked.
            Player.Execute("wait 6");
            Assert.True(Shown("Canvas/SafeArea/IdlePanel"));
            Assert.Equal(2, ServerWins(uuid));
            // The server's book must hold character 106 with check_flag 1.
            var book = Server(uuid, "user/getbookinfo").GetProperty("book").EnumerateArray();
            Assert.Contains(book, c => c.GetProperty("m_chara_id").GetInt32() == 106 && c.GetProperty("check_flag").GetInt32() == 1);
        }

        [Fact]
        public void A_full_meter_leaves_3_seconds_and_a_lost_battle_offers_the_ad_until_it_is_watched()
        {
            var uuid = StartSearch(120);
            // Setting the gauge to 25 means the search's rise of 3 fills it to 28, which triggers
            // the boss's approach.
            Meter.SetGaugeCount(25);
            Player.Execute("tap GameRoom00(Clone)/Furniture1");
            Assert.True(EngineHost.RunUntil(() => Shown("Canvas/SafeArea/EnemyApproachAnimation"), 20f));
            // The dust is saved before the banner starts, to compare against the loss and the
            // later restore.
            var dust = Total;
            Player.Execute("wait 3.6");
            // A full meter leaves the banner only 3 seconds.
            Assert.Equal("03", Text(Banner + "CountDown"));

            // time up: the remaining hide meter is lost
            Player.Execute("wait 3.5");
            Assert.True(Shown("EnemyEncountBanner(Clone)"));
            Player.Execute("wait 2.1");
            // The absorb banner shows the amount lost and the starting dust.
            var lost = int.Parse(Text("AbsorbBanner(Clone)/LostBuddy"));
            Assert.Equal(dust.ToString(), Text("AbsorbBanner(Clone)/OriginBuddy"));
            // The lost amount lies between dust - 12 and dust - 8, so the player keeps 8 to 12.
            Assert.InRange(lost, dust - 12, dust - 8);
            Player.Execute("wait 4.1");
            Assert.True(Shown("BossBattleBanner(Clone)/Lose"));
            // After the loss the header shows what is left.
            Assert.Equal((dust - lost).ToString(), Text(Dust));

            Player.Execute("wait 2");
            Assert.Equal("広告をみる？", Text("ChanceModal(Clone)/Panel/Title"));
            // An ads command sets the next ad's outcome before Yes is tapped; a skipped ad gives
            // the interrupted message.
            Run("ads Skipped", "tap ChanceModal(Clone)/Panel/YesButton");
            Assert.Equal("広告が中断されました。\n広告は最後までご視聴いただく必要があります。", Text("CommonMessageModal(Clone)/Panel/Message"));
            // A failed ad gives the error message, and the chance modal stays so Yes can be tried
            // again.
            Run("tap CommonMessageModal(Clone)/Panel/CloseButton", "ads Failed", "tap ChanceModal(Clone)/Panel/YesButton");
            Assert.Equal("広告エラーが発生しました。\n再試行してください。", Text("CommonMessageModal(Clone)/Panel/Message"));
            // no ad ready: the same message, and the ad curtain comes down
            Run("tap CommonMessageModal(Clone)/Panel/CloseButton", "ads NotReady", "tap ChanceModal(Clone)/Panel/YesButton");
            // With no ad ready the error message is the same, and the ad curtain is not left up.
            Assert.Equal("広告エラーが発生しました。\n再試行してください。", Text("CommonMessageModal(Clone)/Panel/Message"));
            Assert.False(Shown("Canvas/SafeArea/AdsCurtain"));
            // Only a finished ad ends the search and returns the lost dust, on screen and on the
            // server.
            Run("tap CommonMessageModal(Clone)/Panel/CloseButton", "ads Finished", "tap ChanceModal(Clone)/Panel/YesButton", "wait 0.5");
            Assert.True(Shown("Canvas/SafeArea/SearchFinishAnimation"));
            Player.Execute("wait 1.5");
            Assert.True(Shown("Canvas/SafeArea/IdlePanel"));
            Assert.Equal(dust.ToString(), Text(Dust));
            Assert.Equal(dust, ServerDust(uuid));
        }

        [Fact]
        public void Declining_the_ad_keeps_the_loss()
        {
            var uuid = StartSearch(120, wins: 1); // the second boss (power 150) beats the 112 left after 28 seconds
            Hide();
            // Twenty-nine seconds run out the countdown with no swiping; the two waits of 4.1 s
            // cover the absorb and battle banners before the chance modal.
            Run("wait 29", "wait 4.1", "wait 4.1");
            var dust = Total;
            // The dust falling below 120 confirms a battle was lost.
            Assert.True(dust < 120);
            Run("tap ChanceModal(Clone)/Panel/NoButton", "wait 2");
            Assert.True(Shown("Canvas/SafeArea/IdlePanel"));
            // Declining the ad leaves the reduced dust on the server.
            Assert.Equal(dust, ServerDust(uuid));
        }
    }
}
