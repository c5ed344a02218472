/*
 * Plays the Story scene for a new player and for one who has cleared the tutorial. The tests check
 * the text, the parts, the skip button, the audio output and the server's tutorial flag.
 * TutorialFlagOnServer asks the server with the token UserData holds, so it works only after the
 * player has logged in. The new player reaches Story through the title and the terms modal, while
 * the returning one jumps there with a scene command.
 */
using System;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace ToyBox.Tests
{
    /// <summary>The Story scene, played through the player's commands against the server stand-in.</summary>
    public class StoryTests
    {
        const string Story = "Canvas/SafeArea/";

        /// <summary>
        /// The pattern match gives false when the icon does not exist as well as when it is hidden.
        /// </summary>
        static bool TapIconShown => EngineHost.Find(Story + "TapIcon") is GameObject icon && icon.activeInHierarchy;

        static bool TutorialFlagOnServer()
        {
            var token = Singleton<UserData>.Instance.userInfo.AuthToken;
            using var status = JsonDocument.Parse(TestServer.Post("user/getuserstatus", JsonSerializer.Serialize(new { auth_token = token })));
            // A user_tutorial_flag of 1 means the tutorial has been cleared.
            return status.RootElement.GetProperty("action").GetProperty("user_data").GetProperty("user_tutorial_flag").GetInt32() == 1;
        }

        [Fact]
        public void A_new_player_taps_through_the_thirteen_parts_and_goes_to_SearchGame_with_the_tutorial_cleared()
        {
            TestServer.StartPlayer();
            Player.Execute("wait 5");
            Player.Execute("tap Canvas/SafeArea/TapArea");
            Player.Execute("wait 0.5");
            Player.Execute("tap UserTermsYesNoModal(Clone)/Panel/YesButton");
            Player.Execute("wait 2");
            Assert.Equal(Define.SCENE_ + GameScene.Story, SceneManager.GetActiveScene().name);
            // An account that has just accepted the terms has not cleared the tutorial yet.
            Assert.False(TutorialFlagOnServer());

            // The Story fades in; the first line is typing; a tap shows all of it; no skip before the tutorial is cleared.
            var screen = Player.Screen();
            Assert.Contains("FadeController/FadeImage image:- alpha=0", screen);
            Assert.DoesNotContain("SkipButton", screen);
            // While the first line is still typing, the end of its second sentence has not
            // appeared. One tap shows the whole text.
            Assert.DoesNotContain("奇跡がおきたのです。\"", screen);
            Player.Execute("tap " + Story + "TapArea");
            Assert.Contains(Story + "StoryText \"ある夜、一軒のおうちにひそかに流れ星が落ちました。\\nそしてそのおうちで小さな小さな奇跡がおきたのです。\"", Player.Screen());

            var output = "";
            // In each part, one tap finishes the text and the next tap moves on once TapIcon
            // appears, allowing up to 10 s. The icon must hide within 3 s, except after part 13,
            // whose last tap ends the story.
            for (int part = 1; part <= 13; part++)
            {
                Assert.Contains(Story + "StoryManager/Story" + part.ToString("00"), Player.Screen());
                Player.Execute("tap " + Story + "TapArea");
                Assert.True(EngineHost.RunUntil(() => TapIconShown, 10), "part " + part);
                // The output of every advancing tap is collected so the audio stop and the flag
                // request can be checked at the end.
                output += Player.Execute("tap " + Story + "TapArea");
                if (part < 13) Assert.True(EngineHost.RunUntil(() => !TapIconShown, 3), "part " + part);
            }
            Assert.Contains(Story + "Background image:back_07", Player.Screen());
            output += Player.Execute("wait 2");

            Assert.Contains("[Audio] stop story4", output);
            // Finishing the story sends the tutorial flag request itself, and the server then
            // reports the flag as set.
            Assert.Contains("user/updatetutorialflag", output);
            Assert.True(TutorialFlagOnServer());
            Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "Scene_SearchGame", 3));
        }

        [Fact]
        public void A_returning_player_who_cleared_the_tutorial_skips_straight_to_SearchGame()
        {
            var (prefs, _, token) = TestServer.NewUser();
            TestServer.Post("user/updatetutorialflag", JsonSerializer.Serialize(new { auth_token = token }));

            TestServer.StartPlayer(prefs);
            Player.Execute("wait 5");
            Player.Execute("scene Story");
            Player.Execute("wait 1");
            // The skip button is offered only to a player who has cleared the tutorial.
            Assert.Contains(Story + "SkipButton image:button_skip [button]", Player.Screen());

            var output = Player.Execute("tap " + Story + "SkipButton") + Player.Execute("wait 1");
            // Skipping does not post the flag again.
            Assert.DoesNotContain("user/updatetutorialflag", output);
            Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "Scene_SearchGame", 3));
        }
    }
}
