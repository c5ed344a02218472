using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

namespace ToyBox.Tests
{
    /// <summary>
    /// Rules of the session and persistence types: LocalData writes what SearchGameSceneController reads back,
    /// a server reply reaches Api.cs's callbacks through NetworkController and AccessContainer, and the master
    /// data satisfies the indexing the code relies on.
    /// </summary>
    [Collection("Engine")]
    public class SessionTests
    {
        static string UseTempPrefs()
        {
            var path = Path.Combine(Path.GetTempPath(), "toybox-session-" + Guid.NewGuid().ToString("N") + ".json");
            PlayerPrefs.FilePath = path;
            return path;
        }

        /// <summary>
        /// Serves one fixed reply on 127.0.0.1 while the game's API address (TOYBOX_API_URL) points at it.
        /// </summary>
        sealed class OneReplyServer : IDisposable
        {
            readonly HttpListener listener = new HttpListener();
            readonly string previousUrl = Environment.GetEnvironmentVariable("TOYBOX_API_URL");

            public OneReplyServer(string reply)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();

                var prefix = "http://127.0.0.1:" + port + "/";
                listener.Prefixes.Add(prefix);
                listener.Start();
                Environment.SetEnvironmentVariable("TOYBOX_API_URL", prefix);
                Task.Run(async () =>
                {
                    while (listener.IsListening)
                    {
                        HttpListenerContext context;
                        try { context = await listener.GetContextAsync(); } catch { return; }
                        var bytes = Encoding.UTF8.GetBytes(reply);
                        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                        context.Response.Close();
                    }
                });
            }

            public void Dispose()
            {
                Environment.SetEnvironmentVariable("TOYBOX_API_URL", previousUrl);
                listener.Close();
            }
        }

        [Fact]
        public void A_non_200_code_reaches_the_Api_error_callback_and_not_the_success_one()
        {
            EngineHost.Reset();
            Singleton<UserData>.Instance.userInfo = new UserInfo(0, "uuid-1", "token-1");
            var before = Singleton<UserData>.Instance.userStatus = new UserStatus { userHokoriNum = 7 };
            var console = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            try
            {
                using (new OneReplyServer("{\"common\": {\"code\": \"1001\"}, \"action\": {\"user_data\": {\"user_hokori_num\": 999}}}"))
                {
                    bool succeeded = false;
                    Api.GetUserStatus(() => succeeded = true);
                    Assert.True(EngineHost.RunUntil(() => log.ToString().Contains("失敗しました"), 10));
                    EngineHost.Run(0.1f);
                    Assert.False(succeeded);
                }
            }
            finally
            {
                Console.SetOut(console);
            }

            // Api's error callback logs its message; the payload of a failed reply is not applied
            Assert.Contains("[Error] 失敗しました。", log.ToString());
            Assert.Same(before, Singleton<UserData>.Instance.userStatus);
            Assert.Equal(7, Singleton<UserData>.Instance.userStatus.userHokoriNum);
        }

        [Fact]
        public void LocalData_values_read_back_under_the_keys_SearchGameSceneController_uses()
        {
            EngineHost.Reset();
            var path = UseTempPrefs();
            try
            {
                LocalData.SetTotalBuddyData(345);
                LocalData.SetConditionData(3, 2);
                LocalData.SetEnemyMeterData(17);
                LocalData.SetEnemyMeterPower(5);
                LocalData.SetEnemyFreezeCount(true, 6);
                LocalData.SetPhaseData("SearchPhase");
                LocalData.SetPlayerData(new Vector3(1.5f, -2.25f, 0f));
                LocalData.SaveBattleData(40);

                // the literal keys and getter types of SearchGameSceneController, with defaults that differ from the values
                Assert.Equal(345, ProtectedPlayerPrefs.GetInt("localTotalaBuddyNum", 0));
                Assert.Equal(3, ProtectedPlayerPrefs.GetInt("localHokoriCondition", 1));
                Assert.Equal(2, ProtectedPlayerPrefs.GetInt("localHokoorinConditionCount", 3));
                Assert.Equal(17, ProtectedPlayerPrefs.GetInt("localEnemyMeter", 0));
                Assert.Equal(5, ProtectedPlayerPrefs.GetInt("localEnemyMeterPower", 3));
                Assert.True(ProtectedPlayerPrefs.GetBool("localFreezeFlag", false));
                Assert.Equal(6, ProtectedPlayerPrefs.GetInt("localFreezeCount", 0));
                Assert.Equal("SearchPhase", ProtectedPlayerPrefs.GetString("localNowPhase", "StartUpPhase"));
                Assert.Equal(1.5f, ProtectedPlayerPrefs.GetFloat("localPlayerPosX", 0f));
                Assert.Equal(-2.25f, ProtectedPlayerPrefs.GetFloat("localPlayerPosY", 0f));
                Assert.Equal(40, ProtectedPlayerPrefs.GetInt("localBattleLostBuddy", 0));

                // the battle-lose path clears the flag with SetBool, and unsaved keys give the defaults
                ProtectedPlayerPrefs.SetBool("localFreezeFlag", false);
                Assert.False(ProtectedPlayerPrefs.GetBool("localFreezeFlag", true));
                Assert.Equal(3, ProtectedPlayerPrefs.GetInt("localMissingKey", 3));
                Assert.Equal("StartUpPhase", ProtectedPlayerPrefs.GetString("localMissingKey", "StartUpPhase"));

                // the values are on disk: a fresh load of the same file reads them back
                PlayerPrefs.FilePath = path;
                Assert.Equal(345, ProtectedPlayerPrefs.GetInt("localTotalaBuddyNum", 0));
                Assert.Equal(1.5f, ProtectedPlayerPrefs.GetFloat("localPlayerPosX", 0f));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void Master_data_satisfies_the_indexing_the_code_relies_on()
        {
            EngineHost.Reset();

            // charaDatas[id % 100] is the character itself (ContentManager, GameModalGenerator, TitleCharacterController)
            var charaDatas = CharacterData.Instance.charaDatas;
            for (int i = 0; i < charaDatas.Length; i++)
            {
                Assert.Equal(i, charaDatas[i].charaId % 100);
                Assert.Equal(charaDatas[i].stageNum, charaDatas[i].charaId / 100);
                // rarity 0 would stop GameModalGenerator.PopUpObtainCharaEvent without calling back
                Assert.InRange(charaDatas[i].rarity, 1, 3);
            }

            // stage ids 1..StageMaxNum, each with a boss
            var stages = ScriptableObjectBase<GameStageData>.Instance;
            Assert.Equal(4, stages.StageMaxNum);
            for (int stageId = 1; stageId <= stages.StageMaxNum; stageId++)
            {
                Assert.Equal(stageId, stages.GetStageInfo(stageId).StageId);
                Assert.NotNull(ScriptableObjectBase<EnemyData>.Instance.GetEnemyInfoFromStageId(stageId));
            }

            // every TutorialPhase value is a tutorial id with pages
            foreach (TutorialData.TutorialPhase phase in Enum.GetValues(typeof(TutorialData.TutorialPhase)))
            {
                Assert.NotEmpty(TutorialData.Instance.GetTutorialData((int)phase).TutorialImages);
            }

            // condition 1 (normal) exists: the scene falls back to it
            Assert.NotNull(ScriptableObjectBase<ConditionData>.Instance.GetConditionInfo(1));
        }
    }
}
