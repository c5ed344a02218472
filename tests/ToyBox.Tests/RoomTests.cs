/*
 * Plays the stage select (SearchModal) and the boss status through the player's commands. Enter
 * seeds a server user with wins over the living room's boss, key characters found and flagged, and
 * rooms opened through updatestage. It then starts the player, optionally freezes the meter
 * locally and leaves the player idle in the living room. The token field is per test instance, and
 * ServerStage uses it afterwards to read the room count the server holds.
 */
using System;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace ToyBox.Tests
{
    /// <summary>Choosing and unlocking rooms in the stage select (SearchModal), and the boss status, played through the player's commands.</summary>
    public class RoomTests
    {
        const string Modal = "SearchModal(Clone)/Panel/";
        const string Pages = Modal + "Pages/Viewport/Content/";
        /// <summary>
        /// Key character ids per stage, with row stage - 1; a character's position plus one is the
        /// key flag posted, so 207 is stage 2, flag 1.
        /// </summary>
        static readonly int[][] KeyCharas = { new[] { 100, 102, 105 }, new[] { 207, 209, 212 } };

        string token;

        static string Run(params string[] commands) => string.Concat(commands.Select(Player.Execute));
        static bool Shown(string path) => EngineHost.Find(path)?.activeInHierarchy == true;
        static Image Image(string path) => EngineHost.Find(path).GetComponent<Image>();
        /// <summary>
        /// A key character counts as not yet held when its image uses a material whose name starts
        /// with Silhouette.
        /// </summary>
        static bool Silhouette(string path) => Image(path).material.name.StartsWith("Silhouette");
        /// <summary>
        /// Single fails unless exactly one of the four page indicators is on.
        /// </summary>
        static int OnPage => Enumerable.Range(1, 4).Single(i => EngineHost.Find(Modal + "Indicators/Indicator" + i).GetComponent<Toggle>().isOn);
        string Post(string endpoint, object action) => TestServer.Post(endpoint, JsonSerializer.Serialize(action));

        /// <summary>
        /// A returning player with <paramref name="wins"/> over the living room's boss, holding the given key characters
        /// (flagged as keys on the server) and rooms 1..released open, idle in the living room of SearchGame.
        /// </summary>
        void Enter(int wins, int released, bool frozenMeter, params int[] keys)
        {
            (var prefs, _, token) = TestServer.NewUser();
            Post("user/updatetutorialflag", new { auth_token = token });
            Post("search/updateuserbattle", new { auth_token = token, stage_id = 1, win_num = wins });
            foreach (var id in keys)
            {
                Post("search/searchresult", new { auth_token = token, stage_id = id / 100, chara_id = id, chara_size = 40 });
                Post("search/updateuserstagekeychara", new { auth_token = token, stage_id = id / 100, key_flag_num = Array.IndexOf(KeyCharas[id / 100 - 1], id) + 1 });
            }
            // Rooms 2 through released are opened one at a time; released 1 posts none.
            for (int stage = 2; stage <= released; stage++) Post("user/updatestage", new { auth_token = token, stage_id = stage });
            TestServer.StartPlayer(prefs);
            Player.Execute("wait 5");
            // After login, ServerStage uses the token the player holds rather than the one from
            // NewUser.
            token = Singleton<UserData>.Instance.userInfo.AuthToken;
            Singleton<UserData>.Instance.userTutorialInfo.DoneAboutGameCommon = true;
            // The freeze prefs are set after start-up and before the living room is entered.
            if (frozenMeter) { ProtectedPlayerPrefs.SetBool("localFreezeFlag", true); ProtectedPlayerPrefs.SetInt("localFreezeCount", 7); }
            Run("tap Canvas/SafeArea/TapArea", "wait 3");
            Assert.True(Shown("GameRoom00(Clone)") && Shown("Canvas/SafeArea/IdlePanel"));
        }

        int ServerStage() => JsonDocument.Parse(Post("user/getuserstatus", new { auth_token = token })).RootElement
            .GetProperty("action").GetProperty("user_data").GetProperty("user_stage").GetInt32();

        [Fact]
        public void Pages_follow_drags_and_arrows_and_an_open_room_is_entered_after_the_frozen_meter_confirmation()
        {
            Enter(wins: 0, released: 2, frozenMeter: true, 100, 102, 105, 207);
            Run("tap Canvas/SafeArea/Header/StageSelectButton", "wait 0.2");
            Assert.True(Shown(Pages + "ChildrensRoom/Room") && Shown(Pages + "Study/Locked") && !Shown(Pages + "Study/Room"));
            // The room after the open ones shows its keys held or as silhouettes; the ones past it only silhouettes.
            Assert.Equal(new[] { false, true, true }, Enumerable.Range(1, 3).Select(k => Silhouette(Pages + "Study/Locked/KeyChara" + k)));
            Assert.True(Silhouette(Pages + "JapaneseStyleRoom/Locked/KeyChara1"));

            // A drag of -200 moves one page on, each right arrow one more, and a drag of 450 from
            // the last page returns to the first.
            Run("drag " + Modal + "Pages -200 0", "wait 3");
            Assert.Equal(2, OnPage);
            Run("tap " + Modal + "SwipeGuide/RightArrow", "tap " + Modal + "SwipeGuide/RightArrow", "wait 0.1");
            Assert.Equal(4, OnPage);
            Run("drag " + Pages + "JapaneseStyleRoom 450 0", "wait 3");
            Assert.Equal(1, OnPage);

            // With the meter frozen, entering a room asks first; No keeps the living room and the
            // select open.
            Run("tap " + Pages + "ChildrensRoom/Room", "wait 0.2", "tap CommonYesNoModal(Clone)/Panel/NoButton", "wait 1");
            Assert.True(Shown("GameRoom00(Clone)") && Shown(Modal + "CloseButton"));
            Run("tap " + Pages + "ChildrensRoom/Room", "wait 0.2", "tap CommonYesNoModal(Clone)/Panel/YesButton", "wait 4");
            Assert.True(Shown("GameRoom01(Clone)"));
            // The default of true makes this pass only if the flag is stored as false.
            Assert.False(ProtectedPlayerPrefs.GetBool("localFreezeFlag", true));
        }

        [Fact]
        public void The_three_key_characters_unlock_the_next_room_through_the_release_animation_and_the_rooms_past_it_stay_shut()
        {
            Enter(wins: 0, released: 1, frozenMeter: false, 100, 102, 105);
            Run("tap Canvas/SafeArea/Header/StageSelectButton", "wait 0.2");
            Assert.False(Silhouette(Pages + "ChildrensRoom/Locked/KeyChara1"));
            // With all three keys of the next room held, it shows the effect frame and the
            // key_rock03 lock.
            Assert.True(Shown(Pages + "ChildrensRoom/Locked/EffectFrame"));
            Assert.Equal("key_rock03", Image(Pages + "ChildrensRoom/Locked/KeyRock").sprite.name);

            // The study lies past the next room, so tapping it opens no release modal.
            Run("tap " + Pages + "Study/Locked", "wait 0.2");
            Assert.Null(EngineHost.Find("ReleaseRoomModal(Clone)"));
            Run("tap " + Pages + "ChildrensRoom/Locked", "wait 0.2");
            var output = Run("tap ReleaseRoomModal(Clone)/Panel/ReleaseButton", "wait 0.2");
            // During the release animation a curtain covers the modal and the room stays locked.
            Assert.True(Shown("SearchModal(Clone)/Curtain") && !Shown(Pages + "ChildrensRoom/Room"));
            output += Run("wait 2");
            Assert.Contains("user/updatestage", output);
            Assert.True(Shown(Pages + "ChildrensRoom/Room") && Shown(Pages + "ChildrensRoom/ReleaseEffect"));
            Assert.False(Shown(Pages + "ChildrensRoom/Locked") || Shown("SearchModal(Clone)/Curtain"));
            // The release posts updatestage and raises the server's stage to 2.
            Assert.Equal(2, ServerStage());

            Run("tap " + Pages + "Study/Locked", "wait 0.2");
            Assert.Null(EngineHost.Find("ReleaseRoomModal(Clone)"));
            Assert.True(Shown(Pages + "Study/Locked"));
            // The study stays shut and the server's stage stays at 2.
            Assert.Equal(2, ServerStage());
        }

        [Fact]
        public void Tapping_the_boss_shows_its_name_power_picture_and_the_power_ups_still_to_come()
        {
            // One win means the second boss, at power 150.
            Enter(wins: 1, released: 1, frozenMeter: false);
            Run("tap GameRoom00(Clone)/Enemy", "wait 0.2");
            var screen = Player.Screen();
            const string Status = "EnemyStatusModal(Clone)/Panel/";
            Assert.Contains(Status + "EnemyName \"おそうじロボ・ミニ\"", screen);
            Assert.Contains(Status + "EnemyPower \"150\"", screen);
            Assert.Contains(Status + "EnemyImage image:enemy_01", screen);
            Assert.Contains(Status + "Description image:enemy_description_01", screen);
            // Three of the four power-up slots show the icon; the last has no sprite, which the
            // null-conditional read turns into null.
            Assert.Equal(new[] { "icon_power_up", "icon_power_up", "icon_power_up", null },
                Enumerable.Range(1, 4).Select(i => Image(Status + "PowerUps/PowerUp" + i).sprite?.name));
            Run("tap " + Status + "CloseButton", "wait 0.2");
            Assert.Null(EngineHost.Find("EnemyStatusModal(Clone)"));
        }
    }
}
