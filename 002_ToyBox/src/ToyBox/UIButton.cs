using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ToyBox
{
    /// <summary>
    /// 押下/離す/クリック/長押しを ButtonAction に振り分けるボタン。
    /// <para/>
    /// Initialize は追加登録なので、同じボタンに2回呼ぶとハンドラも2回ずつ呼ばれる
    /// (CharaDatailsModal が Start で1回だけ登録しているのはこのため)。
    /// </summary>
    public class UIButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        #region SerializeField
        /// <summary>
        /// 押し続けてから OnLongPress を呼ぶまでの秒数
        /// </summary>
        [SerializeField, Header("長押しと判定する秒数")]
        private float longPressSeconds = 1.0f;
        #endregion

        /// <summary>
        /// 登録順に呼ばれる
        /// </summary>
        [NonSerialized]
        private List<ButtonAction> buttonActions;

        private bool isPressed;
        private float pressedSeconds;
        // 今回の押下で長押し判定を済ませたか
        private bool isLongPressChecked;
        // 長押しを発火した押下ではクリックを呼ばない
        private bool isLongPressed;

        /// <summary>
        /// ボタンに処理を追加する(既存の登録は消さない)。
        /// </summary>
        public void Initialize(params ButtonAction[] actions)
        {
            if (buttonActions == null)
            {
                buttonActions = new List<ButtonAction>();
            }
            buttonActions.AddRange(actions);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (!enabled) return;

            isPressed = true;
            isLongPressChecked = false;
            isLongPressed = false;
            pressedSeconds = 0f;
            Execute(ButtonEventTrigger.OnDown);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (!enabled) return;

            isPressed = false;
            Execute(ButtonEventTrigger.OnRelease);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!enabled) return;

            if (isLongPressed)
            {
                isLongPressed = false;
                return;
            }
            Execute(ButtonEventTrigger.OnClick);
        }

        private void Update()
        {
            if (!isPressed || isLongPressChecked) return;

            pressedSeconds += Time.deltaTime;
            if (pressedSeconds >= longPressSeconds)
            {
                isLongPressChecked = true;
                // 長押しの登録が無ければ、そのまま離した時にクリックとして扱う
                isLongPressed = Execute(ButtonEventTrigger.OnLongPress);
            }
        }

        private void OnDisable()
        {
            // 押したまま非表示になった場合、再表示時に長押しが発火しないようにする
            isPressed = false;
            isLongPressChecked = false;
            isLongPressed = false;
        }

        /// <summary>
        /// trigger に登録された処理を登録順に呼ぶ。1つでも呼んだら true。
        /// </summary>
        private bool Execute(ButtonEventTrigger trigger)
        {
            if (buttonActions == null) return false;

            bool executed = false;
            // コールバック内で Initialize されても列挙が壊れないようにコピーを回す
            foreach (var buttonAction in buttonActions.ToArray())
            {
                if (buttonAction.Trigger != trigger || buttonAction.Action == null) continue;

                buttonAction.Action();
                executed = true;
            }
            return executed;
        }
    }
}
