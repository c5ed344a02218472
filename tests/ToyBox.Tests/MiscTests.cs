/*
 * Checks three small parts through the player's commands: the asset-bundle loader, the canvas
 * bounds set for a screen and safe area, and the DOTween sample scenes. Each test starts the
 * player and reads its command output or its screen dump.
 */
using UnityEngine;
using Xunit;

namespace ToyBox.Tests
{
    /// <summary>The asset-bundle loader through the player's load and loadscene commands, SetCanvasBounds on a scene's canvas, and the DOTween sample scenes.</summary>
    public class MiscTests
    {
        [Fact]
        public void Load_and_LoadScene_fetch_the_dependencies_first_and_a_name_not_in_the_map_ends_in_an_error()
        {
            TestServer.StartPlayer();
            // All loads are queued before any waiting, so each still reports NotStarted.
            var queued = Player.Execute("load Cube.prefab") + Player.Execute("load nosuch") + Player.Execute("loadscene CubeScene") + Player.Execute("screen");
            Assert.Contains("[GUI] NotStarted: Cube.prefab", queued);
            Assert.Contains("[GUI] NotStarted: nosuch", queued);

            var output = Player.Execute("wait 2");
            // The indexes in the log show textures loading before materials and materials before
            // cubes.
            int textures = output.IndexOf("200 textures"), materials = output.IndexOf("200 materials"), cubes = output.IndexOf("200 cubes");
            Assert.True(textures >= 0 && textures < materials && materials < cubes, output);
            Assert.Contains("load Cube.prefab: finished, Cube", output);
            Assert.Contains("load nosuch: error", output);
            // The scenes bundle comes after the cubes it depends on.
            Assert.True(cubes < output.IndexOf("200 scenes"), output);
            Assert.Contains("loadscene CubeScene: finished, scene loaded", output);
            Assert.Equal("Scene_StartUp", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name); // loaded beside it
        }

        [Fact]
        public void SetCanvasBounds_matches_height_from_2_to_1_else_width_and_anchors_the_panel_to_the_safe_area()
        {
            TestServer.StartPlayer();
            // 2160 × 1080 is exactly 2:1, so height is matched; the safe area's 88 and 2072 of
            // 2160 give about 0.04 and 0.96.
            EngineHost.SetScreen(2160, 1080, new Rect(88, 0, 1984, 1080));
            Player.Execute("scene StartUp");
            Assert.Contains("Canvas [bounds] match=1 safe area (0.04, 0.00)-(0.96, 1.00)", Player.Execute("screen"));

            // A tall screen matches width; the safe area's 102 and 2238 of 2340 give about 0.04
            // and 0.96.
            EngineHost.SetScreen(1080, 2340, new Rect(0, 102, 1080, 2136));
            Player.Execute("scene StartUp");
            Assert.Contains("Canvas [bounds] match=0 safe area (0.00, 0.04)-(1.00, 0.96)", Player.Execute("screen"));
        }

        [Fact]
        public void DOTween_samples_ease_out_quad_midway_and_reach_their_end_points()
        {
            TestServer.StartPlayer();
            Player.Execute("scene Basics");
            Player.Execute("wait 0.5");
            // Halfway through the tween the cube is part way to (0, 3, 0), and it reaches that
            // point after the full second.
            Assert.Contains("CubeA pos=(0.47, 2.53, 0)", Player.Execute("screen"));
            Player.Execute("wait 0.5");
            Assert.Contains("CubeA pos=(0, 3, 0)", Player.Execute("screen"));

            // Sequences: its X move spans the 2 s sequence, so the cube is at its far end after the first forward loop.
            Player.Execute("scene Sequences");
            Player.Execute("wait 0.5");
            // Half a second into the sequence, the cube is partway along its X move.
            Assert.Contains("Cube pos=(-0.2, 1.53, 0)", Player.Execute("screen"));
            Player.Execute("wait 1.5");
            Assert.Contains("Cube pos=(2, 2, 0)", Player.Execute("screen"));
        }
    }
}
