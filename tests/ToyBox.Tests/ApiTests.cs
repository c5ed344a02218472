using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace ToyBox.Tests
{
    /// <summary>
    /// The 14 calls of Api.cs, made directly while the engine runs frames, through NetworkController and HTTP to the
    /// server stand-in and back into UserData or the callback; and NetworkController's error paths.
    /// </summary>
    public class ApiTests
    {
        const string Message = "CommonMessageModal(Clone)/Panel/";
        const string Continue = "ContinueModal(Clone)/Panel/";

        // A new game against the stand-in (fresh prefs, parts registered), then an empty engine: no scene moves on its own.
        static void Fresh(string apiUrl = null)
        {
            TestServer.StartPlayer();
            EngineHost.Reset();
            if (apiUrl != null) Environment.SetEnvironmentVariable("TOYBOX_API_URL", apiUrl);
        }

        // Runs frames until the condition holds; returns what the game printed meanwhile.
        static string Frames(Func<bool> until)
        {
            var console = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            try { Assert.True(EngineHost.RunUntil(until, 10), log.ToString()); }
            finally { Console.SetOut(console); }
            return log.ToString();
        }

        // Makes the call and runs frames until its success callback ran.
        static void Call(Action<Action> call)
        {
            bool done = false;
            call(() => done = true);
            Frames(() => done);
        }

        static (RoomModel, Dictionary<int, FurnitureModel>) StageInfo(int stage)
        {
            RoomModel room = null;
            Dictionary<int, FurnitureModel> furniture = null;
            Call(done => Api.CallGetStageInfoApi(stage, 5, (r, f) => { room = r; furniture = f; done(); }));
            return (room, furniture);
        }

        static void Register(int chara, int size) =>
            Call(done => Api.CallRegisterCharaApi(1, chara, size, (spot, info) => { }, (flag, stock) => done()));

        static int[] Charas(FurnitureModel f) => f.CharacterInfoList.Select(c => c.CharaId).ToArray();

        static UserStatus Status => Singleton<UserData>.Instance.userStatus;

        static string FreeAddress() => "http://127.0.0.1:" + TestServer.FreePort(0) + "/";

        [Fact]
        public void Account_calls_create_log_in_check_and_keep_the_cleared_tutorial()
        {
            Fresh();
            Call(Api.CallCreateUserApi);
            var token = Singleton<UserData>.Instance.userInfo.AuthToken;
            Assert.NotEmpty(token);
            Assert.NotEqual("", PlayerPrefs.GetString("uuid"));
            Call(Api.CallAuthCheck);

            Call(Api.GetUserStatus);
            Assert.Equal((0, 1, 1, false), (Status.userHokoriNum, Status.userReleaseStageNum, Status.userTitleStageNum, Status.tutorialFlag));
            Assert.Equal(new[] { 1, 2, 3, 4 }, Status.userPossessionRate.Select(p => p.stageId));
            Assert.All(Status.userPossessionRate, p => Assert.Equal((7, 0), (p.stageCharaNum, p.userCharaNum)));
            Assert.Equal(new[] { 100, 102, 105 }, Status.keyCharaDatas.Select(k => k.keyCharaId));
            Assert.DoesNotContain(Status.keyCharaDatas, k => k.possessionFlag);

            Call(Api.CallUpdateTutorialClear);
            Assert.True(Status.tutorialFlag);

            // the saved uuid logs in again with a new token, and the server kept the tutorial cleared
            Call(Api.CallLoginApi);
            Assert.NotEqual(token, Singleton<UserData>.Instance.userInfo.AuthToken);
            Call(Api.GetUserStatus);
            Assert.True(Status.tutorialFlag);

            string terms = null;
            Call(done => Api.CallGettermsApi(t => { terms = t; done(); }));
            Assert.StartsWith("利用規約\n\nこのゲームはテスト用のサーバー", terms);
        }

        [Fact]
        public void Search_calls_find_characters_flag_the_keys_and_open_the_next_stage()
        {
            Fresh();
            Call(Api.CallCreateUserApi);
            var (room, furniture) = StageInfo(1);
            Assert.Equal(0, room.CurrentEnemyData);
            Assert.Equal(new[] { 100, 102, 105 }, room.KeyCharacterInfoList.Select(k => k.CharaId));
            Assert.Equal(new[] { 1, 2, 3 }, room.KeyCharacterInfoList.Select(k => k.NotificationKey));
            Assert.Null(furniture[1].Condition);
            Assert.Equal((1, 2), (furniture[2].Condition.BeforeConditionId, furniture[2].Condition.AfterConditionId));
            Assert.Equal(new[] { 100, 102 }, Charas(furniture[5]));

            // finding 105 for the first time unlocks 106 on furniture 5
            var unlocked = new List<(int, int)>();
            (int, int) result = default;
            Call(done => Api.CallRegisterCharaApi(1, 105, 30, (spot, c) => unlocked.Add((spot, c.CharaId)), (f, s) => { result = (f, s); done(); }));
            Assert.Equal((1, 1), result);
            Assert.Equal(new[] { (5, 106) }, unlocked);

            Register(100, 40);
            Register(102, 40);
            var clears = new List<(bool, int)>();
            for (int key = 1; key <= 3; key++)
                Call(done => Api.CallUpdateStageKeyChara(1, key, (clear, stage) => { clears.Add((clear, stage)); done(); }));
            Assert.Equal(new[] { (false, 1), (false, 1), (true, 1) }, clears);

            Call(done => Api.CallAddVictoryCountApi(1, 2, done));
            (room, furniture) = StageInfo(1);
            Assert.Equal(2, room.CurrentEnemyData);
            Assert.All(room.KeyCharacterInfoList, k => Assert.True(k.IsPossession));
            Assert.Equal(new[] { 100, 102, 106 }, Charas(furniture[5]));

            Call(done => Api.CallReleaseStageApi(2, done));
            Assert.Equal(new[] { 207, 209, 212 }, StageInfo(2).Item1.KeyCharacterInfoList.Select(k => k.CharaId));

            Call(done => Api.CallUpdateUserBuddyCountApi(321, done));
            Call(Api.GetUserStatus);
            Assert.Equal((321, 2), (Status.userHokoriNum, Status.userReleaseStageNum));
        }

        [Fact]
        public void Book_and_title_show_a_registered_character()
        {
            Fresh();
            Call(Api.CallCreateUserApi);
            Register(103, 40);
            Register(103, 60);

            Call(Api.LoadCollectionApi);
            var book = Singleton<UserData>.Instance.userCollectionData;
            Assert.Equal(28, book.Count);
            var owned = book.Single(c => c.check_flag);
            Assert.Equal((103, 2, 60, 40), (owned.m_chara_id, owned.chara_stock, owned.max_size, owned.min_size));

            Call(Api.CallGetUserNowState);
            var title = Singleton<UserData>.Instance.userTitleData;
            Assert.Equal(1, title.StageNum);
            Assert.Equal(new[] { 103 }, title.possessionCharaId);
        }

        // Makes a call that the server refuses; returns the log once the message modal shows (success callback not run).
        static string Refused(Action<Action> call)
        {
            bool succeeded = false;
            call(() => succeeded = true);
            var log = Frames(() => EngineHost.Find(Message + "CloseButton") != null);
            Assert.Contains("[Error] 失敗しました。", log);
            Assert.False(succeeded);
            return log;
        }

        [Fact]
        public void Unknown_auth_token_runs_the_error_callback_and_3002_goes_back_to_the_title()
        {
            Fresh();
            Singleton<UserData>.Instance.userInfo = new UserInfo(0, "no-uuid", "no-such-token");
            Refused(Api.GetUserStatus);
            var screen = Player.Screen();
            Assert.Contains(Message + "Title \"" + Define.NOT_FOUND_AUTH_TOKEN + "\"", screen);
            Assert.Contains(Message + "Message \"" + Define.ERROR_CODE_3002_MESSAGE + "\"", screen);

            Player.Execute("tap " + Message + "CloseButton");
            Frames(() => SceneManager.GetActiveScene().name == "Scene_Title");
        }

        [Fact]
        public void Another_code_shows_the_error_code_and_stays()
        {
            Fresh();
            Call(Api.CallCreateUserApi);
            Refused(done => Api.CallGetStageInfoApi(2, 5, (r, f) => done())); // stage 2 is not open yet: 400
            var screen = Player.Screen();
            Assert.Contains(Message + "Title \"" + Define.NETWORK_ERROR + "\"", screen);
            Assert.Contains(Message + "Message \"" + Define.ERROR_CODE + "400\"", screen);

            Player.Execute("tap " + Message + "CloseButton");
            EngineHost.Run(1);
            Assert.Null(EngineHost.Find(Message + "CloseButton"));
            Assert.NotEqual("Scene_Title", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void Unreachable_server_offers_continue_over_the_title_fade_which_sends_the_login_again()
        {
            var (prefs, _, _) = TestServer.NewUser();
            TestServer.StartPlayer(prefs);
            Environment.SetEnvironmentVariable("TOYBOX_API_URL", FreeAddress());
            Assert.Contains("HTTP通信エラー:user/login", Player.Execute("wait 5"));
            // The title waits for the login under the opaque fade; tapping it does nothing yet.
            Assert.DoesNotContain("FadeController/FadeImage image:- alpha", Player.Screen());
            var output = Player.Execute("tap Canvas/SafeArea/TapArea") + Player.Execute("wait 1");
            Assert.DoesNotContain("Exception", output);
            Assert.Equal("Scene_Title", SceneManager.GetActiveScene().name);

            Environment.SetEnvironmentVariable("TOYBOX_API_URL", TestServer.ApiUrl);
            Player.Execute("tap " + Continue + "ContinueButton");
            Player.Execute("wait 1");
            var screen = Player.Screen();
            Assert.Contains("Canvas/SafeArea/TapArea image:- [button]", screen);
            Assert.Contains("FadeController/FadeImage image:- alpha=0", screen);
            Assert.Null(EngineHost.Find(Continue + "ContinueButton"));
        }

        [Fact]
        public void Unreachable_server_finish_goes_to_the_title()
        {
            Fresh(FreeAddress());
            Api.CallGettermsApi(null);
            Frames(() => EngineHost.Find(Continue + "FinishButton") != null);
            Player.Execute("tap " + Continue + "FinishButton");
            Frames(() => SceneManager.GetActiveScene().name == "Scene_Title");
        }
    }
}
