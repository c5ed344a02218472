using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace ToyBox.Tests
{
    /// <summary>
    /// NetworkController's error paths: calls of Api.cs the server refuses or cannot answer, and the modals they show.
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

        static string FreeAddress() => "http://127.0.0.1:" + TestServer.FreePort(0) + "/";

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
