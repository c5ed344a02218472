using System;
using System.Collections.Generic;
using DG.Tweening;
using ToyBox;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace ToyBox.Tests
{
    /// <summary>
    /// Rules of the ToyBox framework types: UIButton dispatch and the ModalController open/close order.
    /// The engine is process-wide state, so these share the "Engine" collection (no parallel runs).
    /// </summary>
    [Collection("Engine")]
    public class FrameworkTests
    {
        class RecordingModal : ModalController
        {
            public List<string> Log = new List<string>();
            public bool HideWhileOpening;

            protected override void OnBeforeOpen()
            {
                Log.Add("before");
                if (HideWhileOpening) Hide();
            }
            protected override void OnAfterOpen() => Log.Add("after-open");
            protected override void OnAfterClose() => Log.Add("after-close");
            public void Close() => Hide();
        }

        class RecordingScene : SceneController
        {
            public List<string> Log = new List<string>();
            protected override void OnSceneLoad() => Log.Add("load");
            protected override void OnSceneUnLoad() => Log.Add("unload");
        }

        static (GameObject, UIButton, List<string>) NewButton()
        {
            var go = new GameObject("Button");
            return (go, go.AddComponent<UIButton>(), new List<string>());
        }

        [Fact]
        public void UIButton_dispatches_each_pointer_event_to_its_trigger()
        {
            EngineHost.Reset();
            var (go, button, log) = NewButton();
            button.Initialize(
                new ButtonAction(ButtonEventTrigger.OnDown, () => log.Add("down")),
                new ButtonAction(ButtonEventTrigger.OnRelease, () => log.Add("release")),
                new ButtonAction(ButtonEventTrigger.OnClick, () => log.Add("click")));

            EngineHost.PointerDown(go);
            EngineHost.PointerUp(go);
            EngineHost.PointerClick(go);

            Assert.Equal(new[] { "down", "release", "click" }, log);
        }

        [Fact]
        public void UIButton_Initialize_adds_to_the_handlers_already_there()
        {
            EngineHost.Reset();
            var (go, button, log) = NewButton();
            button.Initialize(new ButtonAction(ButtonEventTrigger.OnClick, () => log.Add("first")));
            button.Initialize(new ButtonAction(ButtonEventTrigger.OnClick, () => log.Add("second")));

            EngineHost.PointerClick(go);

            Assert.Equal(new[] { "first", "second" }, log);
        }

        [Fact]
        public void UIButton_long_press_fires_once_after_the_hold_and_replaces_the_click()
        {
            EngineHost.Reset();
            var (go, button, log) = NewButton();
            button.Initialize(
                new ButtonAction(ButtonEventTrigger.OnLongPress, () => log.Add("long")),
                new ButtonAction(ButtonEventTrigger.OnClick, () => log.Add("click")));

            // a short tap is a click, not a long press
            EngineHost.PointerDown(go);
            EngineHost.Run(0.2f);
            EngineHost.PointerUp(go);
            EngineHost.PointerClick(go);
            Assert.Equal(new[] { "click" }, log);

            log.Clear();
            EngineHost.PointerDown(go);
            EngineHost.Run(3f);
            EngineHost.PointerUp(go);
            EngineHost.PointerClick(go);
            Assert.Equal(new[] { "long" }, log);
        }

        [Fact]
        public void UIButton_disabled_ignores_pointer_events()
        {
            EngineHost.Reset();
            var (go, button, log) = NewButton();
            button.Initialize(new ButtonAction(ButtonEventTrigger.OnClick, () => log.Add("click")));

            button.enabled = false;
            EngineHost.PointerClick(go);

            Assert.Empty(log);
        }

        [Fact]
        public void ModalController_runs_hooks_in_order_and_is_destroyed_at_end_of_frame()
        {
            EngineHost.Reset();
            var go = new GameObject("Modal");
            var modal = go.AddComponent<RecordingModal>();
            go.SetActive(false);

            modal.Show(() => modal.Log.Add("finished"));
            Assert.True(go.activeSelf);
            Assert.Equal(new[] { "before", "after-open" }, modal.Log);

            modal.Close();
            modal.Close(); // a second close does nothing
            Assert.Equal(new[] { "before", "after-open", "after-close", "finished" }, modal.Log);
            Assert.Contains(go, EngineHost.Roots);

            EngineHost.Step();
            Assert.DoesNotContain(go, EngineHost.Roots);
        }

        [Fact]
        public void ModalController_hidden_while_opening_does_not_finish_opening()
        {
            EngineHost.Reset();
            var go = new GameObject("Modal");
            var modal = go.AddComponent<RecordingModal>();
            modal.HideWhileOpening = true;
            int finished = 0;

            modal.Show(() => finished++);

            Assert.Equal(new[] { "before", "after-close" }, modal.Log);
            Assert.Equal(1, finished);
        }
    
        [Fact]
        public void SceneController_transition_fades_out_then_unloads_and_loads_the_named_scene()
        {
            EngineHost.Reset();
            DOTween.KillAll();
            SceneManager.Register("Scene_Title", () => new GameObject("TitleRoot"));
            var scene = new GameObject("Controller").AddComponent<RecordingScene>();
            EngineHost.Step();
            Assert.Equal(new[] { "load" }, scene.Log);

            scene.SceneTransition(GameScene.Title);
            scene.SceneTransition(GameScene.Title); // ignored while the first one runs
            Assert.Null(EngineHost.Find("TitleRoot")); // the fade-out comes first

            Assert.True(EngineHost.RunUntil(() => EngineHost.Find("TitleRoot") != null, 2f));
            Assert.Equal(new[] { "load", "unload" }, scene.Log);
            Assert.Null(EngineHost.Find("Controller"));
            Assert.NotNull(EngineHost.Find("FadeController")); // the fader survives the load
            EngineHost.Run(1f);
            Assert.Single(EngineHost.Roots, r => r.name == "TitleRoot");
        }
    }
}
