/*
 * Plays the StartUp and Title scenes through Player commands. Saved volumes are restored at
 * start-up. A new player accepts the terms fetched at the title and gets an account that can log
 * in. A returning player's title shows the stage background and the owned characters, and a tap
 * continues to SearchGame once the tutorial flag is set.
 */
using System;
using System.Text.Json;
using ToyBox;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace ToyBox.Tests
{
    /// <summary>The StartUp and Title scenes, played through the player's commands against the server stand-in.</summary>
    public class TitleTests
    {
        const string TapArea = "Canvas/SafeArea/TapArea";

        [Fact]
        public void StartUp_restores_the_saved_volumes_then_goes_to_the_title()
        {
            var prefs = TestServer.NewPrefs();
            // FilePath is set before the write, so the volume lands in the file StartPlayer is
            // then given.
            PlayerPrefs.FilePath = prefs;
            PlayerPrefs.SetFloat(Define.LOCAL_BGM_VOLUME, 0.4f);
            TestServer.StartPlayer(prefs);

            Player.Execute("wait 0.1");
            Assert.Equal(0.4f, AudioManager.Instance.BgmVolume);
            // The SE volume was never saved, so 0.7 is the value it starts with.
            Assert.Equal(0.7f, AudioManager.Instance.SeVolume);
            Player.Execute("wait 3.2");
            // At 3.3 s the player is still in StartUp, and by 3.8 s it has moved on to Title.
            Assert.Equal("Scene_StartUp", SceneManager.GetActiveScene().name);
            Player.Execute("wait 0.5");
            Assert.Equal("Scene_Title", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void New_player_agrees_to_the_fetched_terms_and_gets_an_account()
        {
            TestServer.StartPlayer();
            Player.Execute("wait 5");
            Assert.Contains(TapArea + " image:- [button]", Player.Screen());

            Player.Execute("tap " + TapArea);
            Player.Execute("wait 0.1");
            // A second tap while the modal is open must not add another one.
            Player.Execute("tap " + TapArea); // a second tap asks no second time
            Assert.Single(EngineHost.Roots, r => r.name == "UserTermsYesNoModal(Clone)");
            Assert.Contains("UserTermsYesNoModal(Clone)/Panel/Terms \"利用規約\\n\\nこのゲームはテスト用のサーバー", Player.Screen());

            Player.Execute("tap UserTermsYesNoModal(Clone)/Panel/YesButton");
            Player.Execute("wait 2");
            // The uuid saved on acceptance must be non-empty and must log in with code 200.
            var uuid = PlayerPrefs.GetString("uuid");
            Assert.NotEqual("", uuid);
            Assert.Contains("\"code\":\"200\"", TestServer.Post("user/login", JsonSerializer.Serialize(new { uuid })));
            Assert.Equal("Scene_Story", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void Returning_player_sees_the_title_state_and_a_tap_goes_on_as_the_tutorial_flag_says()
        {
            // This player owns no characters. The only check is that the title still reaches its
            // tap area.
            TestServer.StartPlayer(TestServer.NewUser().prefs); // owning no character yet, the title state comes without "chara"
            Player.Execute("wait 5");
            Assert.Contains(TapArea + " image:- [button]", Player.Screen());

            var (prefs, _, token) = TestServer.NewUser();
            // Recording character 103 on stage 1 makes Chara103 appear on the title, and no
            // Chara104.
            TestServer.Post("search/searchresult", JsonSerializer.Serialize(new { auth_token = token, stage_id = 1, chara_id = 103, chara_size = 40 }));
            TestServer.Post("user/updatetutorialflag", JsonSerializer.Serialize(new { auth_token = token }));

            TestServer.StartPlayer(prefs);
            var output = Player.Execute("wait 5");
            Assert.Contains("[Audio] play title volume", output);
            var screen = Player.Screen();
            Assert.Contains("Canvas/SafeArea/Background image:title_stage1", screen);
            Assert.Contains("Canvas/SafeArea/Background/TitleCharacters1(Clone)/Chara103 image:chara_103", screen);
            Assert.DoesNotContain("Chara104", screen);

            // With the tutorial flag set, the tap goes to SearchGame instead of Story.
            Player.Execute("tap " + TapArea);
            Player.Execute("wait 3");
            Assert.Equal("Scene_SearchGame", SceneManager.GetActiveScene().name);
        }
    }
}
