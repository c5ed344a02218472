/*
 * Plays the SearchGame menu's six buttons through the player's commands against the test server.
 * User creates a server user, posts a search result for each character id it is given and clears
 * the tutorial flag. OpenMenu then starts the player from that user's prefs, clicks through this
 * session's tutorial and opens the menu, so the two must run in that order (NewMenu does both).
 * Tests check either Run's output log or Player.Screen, a text dump of object paths with their
 * text, images, sliders and buttons.
 */
using System;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace ToyBox.Tests
{
    /// <summary>The menu of the SearchGame scene and its six buttons, played through the player's commands against the server stand-in.</summary>
    public class MenuTests
    {
        const string Menu = "MenuModal(Clone)/Panel/";
        const string Room = "RoomInformationModal(Clone)/Panel/";
        const string YesNo = "CommonYesNoModal(Clone)/Panel/";

        // A returning player with the tutorial cleared who found these characters, kept in the prefs file; returns the auth token.
        static string User(out string prefs, params int[] finds)
        {
            string token;
            (prefs, _, token) = TestServer.NewUser();
            foreach (var id in finds)
                TestServer.Post("search/searchresult", JsonSerializer.Serialize(new { auth_token = token, stage_id = id / 100, chara_id = id, chara_size = 40 }));
            TestServer.Post("user/updatetutorialflag", JsonSerializer.Serialize(new { auth_token = token }));
            return token;
        }

        // Title → SearchGame, past this session's tutorial, then the menu button.
        static void OpenMenu(string prefs)
        {
            TestServer.StartPlayer(prefs);
            // Waits out the title, enters the game, closes the tutorial's pages, then opens the
            // menu.
            Run("wait 5", "tap Canvas/SafeArea/TapArea", "wait 3", "tap TutorialModal(Clone)/Panel/NextButton",
                "tap TutorialModal(Clone)/Panel/NextButton", "tap TutorialModal(Clone)/Panel/TapClose", "wait 1.5", "tap Canvas/SafeArea/Header/MenuButton");
        }

        // Runs the commands, each on an object that is there; returns what they printed.
        static string Run(params string[] commands)
        {
            var output = "";
            foreach (var c in commands) output += Player.Execute(c);
            // Any command whose path is missing prints "no such object", so every Run also checks
            // that each tapped object exists.
            Assert.DoesNotContain("no such object", output);
            return output;
        }

        static string Scene => SceneManager.GetActiveScene().name;

        // A new such player with the menu open.
        static void NewMenu(params int[] finds)
        {
            User(out var prefs, finds);
            OpenMenu(prefs);
        }

        [Fact]
        public void Room_information_shows_the_room_and_a_missing_key_character_opens_its_rumour()
        {
            NewMenu(103);
            Run("tap " + Menu + "RoomInformationButton");
            var screen = Player.Screen();
            // One find out of seven in the living room, and no wins over its boss yet.
            Assert.Contains(Room + "StageName \"リビング\"", screen);
            Assert.Contains(Room + "DiscoveryCount \"1/7\"", screen);
            Assert.Contains(Room + "WinCount \"0\"", screen);
            // KeyChara1 shows character 100's picture as a button.
            Assert.Contains(Room + "KeyChara1 image:chara_100 [button]", screen);

            Run("tap " + Room + "KeyChara1"); // 100: no ad
            screen = Player.Screen();
            // Without the ad the rumour has no warning.
            Assert.Contains("RumorModal(Clone)/Panel/Tips1 \"リビングのどこかにいるらしい。\"", screen);
            Assert.DoesNotContain("RumorModal(Clone)/Panel/Warning", screen);
        }

        [Fact]
        public void A_key_character_asking_for_an_ad_shows_its_rumour_only_after_the_consent_and_a_finished_ad()
        {
            NewMenu();
            Run("tap " + Menu + "RoomInformationButton");
            // The ads command sets the outcome of the next ad before the key character asks for
            // it.
            Run("ads Skipped", "tap " + Room + "KeyChara2"); // 102: ad
            Assert.Contains(YesNo + "Title \"広告をみる？\"", Player.Screen());
            Run("tap " + YesNo + "YesButton");
            Assert.Contains("広告が中断されました。", Player.Screen());
            // After a failed ad the rumour stays shut and the key character has to be tapped
            // again.
            Run("tap CommonMessageModal(Clone)/Panel/CloseButton", "ads Failed", "tap " + Room + "KeyChara2", "tap " + YesNo + "YesButton");
            Assert.Contains("広告エラーが発生しました。", Player.Screen());
            Run("tap CommonMessageModal(Clone)/Panel/CloseButton", "ads Finished", "tap " + Room + "KeyChara2", "tap " + YesNo + "YesButton");
            var screen = Player.Screen();
            Assert.Contains("RumorModal(Clone)/Panel/Tips2 \"レア度2のほこるんだよ。\"", screen);
            // A rumour reached through a finished ad also shows a warning.
            Assert.Contains("RumorModal(Clone)/Panel/Warning", screen);
        }

        [Fact]
        public void A_held_key_character_does_nothing()
        {
            var token = User(out var prefs, 100);
            // key_flag_num 1 marks the first key of stage 1 as held.
            TestServer.Post("search/updateuserstagekeychara", JsonSerializer.Serialize(new { auth_token = token, stage_id = 1, key_flag_num = 1 }));
            OpenMenu(prefs);
            Run("tap " + Menu + "RoomInformationButton", "tap " + Room + "KeyChara1");
            // A held key character opens neither a rumour nor the ad prompt.
            Assert.DoesNotContain("RumorModal", Player.Screen());
            Assert.DoesNotContain("CommonYesNoModal", Player.Screen());
        }

        [Fact]
        public void Memories_go_to_the_collection_and_replay_the_story()
        {
            NewMenu();
            // Pressing No in the story prompt leaves the menu open for the collection button.
            Run("tap " + Menu + "MemoriesButton", "tap MemoriesModal(Clone)/Panel/StoryButton");
            Assert.Contains("StoryInfoModal(Clone)/Panel/YesButton", Player.Screen());
            Run("tap StoryInfoModal(Clone)/Panel/NoButton", "tap MemoriesModal(Clone)/Panel/CollectionButton", "wait 2");
            Assert.Equal("Scene_Collection", Scene);

            // Back from the collection lands in SearchGame without the tutorial, so the menu opens
            // straight away.
            Run("tap Canvas/SafeArea/BackButton", "wait 3", "tap Canvas/SafeArea/Header/MenuButton", "tap " + Menu + "MemoriesButton",
                "tap MemoriesModal(Clone)/Panel/StoryButton", "tap StoryInfoModal(Clone)/Panel/YesButton", "wait 2");
            Assert.Equal("Scene_Story", Scene);
        }

        [Fact]
        public void Settings_sliders_start_at_the_volumes_set_what_plays_and_save_it()
        {
            User(out var prefs);
            // The BGM volume is set before the player starts, so the slider opens at 0.4; the SE
            // slider shows 0.7 with nothing set.
            PlayerPrefs.SetFloat(Define.LOCAL_BGM_VOLUME, 0.4f);
            OpenMenu(prefs);
            Run("tap " + Menu + "SettingButton");
            Assert.Contains("ConfigurationModal(Clone)/Panel/BgmSlider slider=0.4", Player.Screen());
            Assert.Contains("ConfigurationModal(Clone)/Panel/SeSlider slider=0.7", Player.Screen());

            // Each slide plays at the new volume at once and writes it to PlayerPrefs.
            var output = Run("slide ConfigurationModal(Clone)/Panel/BgmSlider 0.3", "slide ConfigurationModal(Clone)/Panel/SeSlider 0.2");
            Assert.Contains("[Audio] living volume 0.3", output);
            Assert.Equal((0.3f, 0.2f), (PlayerPrefs.GetFloat(Define.LOCAL_BGM_VOLUME), PlayerPrefs.GetFloat(Define.LOCAL_SE_VOLUME)));
        }

        [Fact]
        public void Help_lists_the_topics_shows_one_and_goes_back_to_the_search()
        {
            NewMenu();
            Run("tap " + Menu + "HelpButton", "wait 2");
            Assert.Equal("Scene_Help", Scene);
            // Topic2 opens the help modal for the boss topic.
            Run("tap Canvas/SafeArea/Topics/Topic2");
            var screen = Player.Screen();
            Assert.Contains("Canvas/SafeArea/Topics/Topic3/Label \"へやの開放\"", screen);
            Assert.Contains("HelpModal(Clone)/Panel/Title \"おそうじロボ\"", screen);
            Assert.Contains("HelpModal(Clone)/Panel/Message \"メーターがいっぱいになると", screen);
            Assert.Contains("HelpModal(Clone)/Panel/HelpImage image:help_02", screen);

            // Closing the help and pressing back returns to SearchGame.
            Run("tap HelpModal(Clone)/Panel/CloseButton", "tap Canvas/SafeArea/BackButton", "wait 2");
            Assert.Equal("Scene_SearchGame", Scene);
        }

        [Fact]
        public void Title_back_goes_to_the_title_on_yes()
        {
            NewMenu();
            // No leaves the scene as it is; only Yes goes to the title.
            Run("tap " + Menu + "TitleBackButton", "tap TitleBackModal(Clone)/Panel/NoButton");
            Assert.Equal("Scene_SearchGame", Scene);
            Run("tap " + Menu + "TitleBackButton", "tap TitleBackModal(Clone)/Panel/YesButton", "wait 2");
            Assert.Equal("Scene_Title", Scene);
        }

        [Fact]
        public void Other_shows_the_credits_and_the_terms_from_the_server()
        {
            NewMenu();
            Run("tap " + Menu + "OtherButton", "tap OtherModal(Clone)/Panel/CreditButton");
            Assert.Contains("CreditModal(Clone)/Panel/Title \"クレジット\"", Player.Screen());
            // The terms are fetched from the server when their button is tapped; the short wait
            // lets the reply arrive.
            var output = Run("tap CreditModal(Clone)/Panel/CloseButton", "tap OtherModal(Clone)/Panel/UserTermsButton", "wait 0.5");
            Assert.Contains("system/getterms", output);
            Assert.Contains("UserTermsModal(Clone)/Panel/Terms \"利用規約\\n\\nこのゲームはテスト用のサーバー", Player.Screen());
        }
    }
}
