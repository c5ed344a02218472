/*
 * Pairs a trigger with an action, both fixed once constructed. UIButton runs the action only on a
 * matching trigger and skips a null action.
 */
using System;

namespace ToyBox
{
    /// <summary>
    /// UIButtonに登録する「いつ(ButtonEventTrigger)」と「何を(Action)」の組。
    /// </summary>
    public class ButtonAction
    {
        /// <summary>
        /// 実行するタイミング
        /// </summary>
        public ButtonEventTrigger Trigger { get; private set; }

        /// <summary>
        /// 実行する処理
        /// </summary>
        public Action Action { get; private set; }

        public ButtonAction(ButtonEventTrigger trigger, Action action)
        {
            Trigger = trigger;
            Action = action;
        }
    }
}
