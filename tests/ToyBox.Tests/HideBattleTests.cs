using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace ToyBox.Tests
{
    /// <summary>
    /// Hide mode and the boss battle: the swipe game (HideModeBanner and its parts), a hide that succeeds,
    /// a battle won (the meter freeze) and one lost (the chance modal and the rewarded ad).
    /// </summary>
    [Collection("Engine")]
    public class HideBattleTests
    {
        const string Banner = "HideModeBanner(Clone)/";

        static string Text(string path) => EngineHost.Find(path).GetComponent<UnityEngine.UI.Text>().text;
        static bool Shown(string path) => EngineHost.Find(path)?.activeInHierarchy == true;

        [Fact]
        public void Swipes_lower_the_hide_meter_with_level_ups_and_each_second_of_the_countdown_fills_the_enemy_meter()
        {
            TestServer.StartPlayer();
            SceneManager.Register("HideTest", () => { });
            SceneManager.LoadScene("HideTest");
            var banner = UnityEngine.Object.Instantiate(Prefabs.Get("Prefabs/HideModeBanner")).GetComponent<HideModeBanner>();
            (bool success, int remaining)? result = null;
            banner.BuddyCount = 100;     // level data from 50 dust: 6 a swipe, +2 every 5 swipes, 4 a second
            banner.EnemyMeterCount = 20; // 28 - 20 = 8 seconds
            banner.OnFinished = (s, r) => result = (s, r);
            banner.Show();
            var enemyGauge = EngineHost.Find(Banner + "EnemyMeter").GetComponent<EnemyMeter>();
            Assert.Equal("08", Text(Banner + "CountDown"));

            for (int i = 0; i < 5; i++) Player.Execute("drag " + Banner + "SwipeArea 40 0");
            Assert.Equal("68", Text(Banner + "HideMeter/RemainingValue")); // 4 × 6 + 8
            Player.Execute("drag " + Banner + "SwipeArea 5 0");              // too short to count
            Assert.Equal("68", Text(Banner + "HideMeter/RemainingValue"));

            // the guide goes while the finger is down and comes back when it is lifted
            Player.Execute("press " + Banner + "SwipeArea");
            Player.Execute("wait 1");
            Assert.False(Shown(Banner + "Navigation/Hand"));
            Assert.False(Shown(Banner + "Navigation/Arrow1"));
            Player.Execute("release " + Banner + "SwipeArea");
            Assert.True(Shown(Banner + "Navigation/Hand"));
            Assert.True(Shown(Banner + "Navigation/Arrow1"));

            Assert.Equal("07", Text(Banner + "CountDown"));
            Assert.Equal(21, enemyGauge.CurrentGaugeCount);
            Assert.Equal("64", Text(Banner + "HideMeter/RemainingValue"));   // one automatic fall of 4

            Player.Execute("wait 8");
            Assert.Equal((false, 36), result);                                 // time up after 8 falls of 4
            Assert.False(Shown("HideModeBanner(Clone)"));
        }
    }
}
