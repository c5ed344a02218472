/*
 * Collects ButtonActions added through Initialize. On each pointer down, up or click event from
 * Unity's event system, it runs the actions whose trigger matches, in the order they were added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ToyBox
{
    /// <summary>
    /// 押下/離す/クリックを ButtonAction に振り分けるボタン。
    /// <para/>
    /// Initialize は追加登録なので、同じボタンに2回呼ぶとハンドラも2回ずつ呼ばれる
    /// (CharaDatailsModal が Start で1回だけ登録しているのはこのため)。
    /// </summary>
    public class UIButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        /// <summary>
        /// 登録順に呼ばれる
        /// </summary>
        [NonSerialized]
        private List<ButtonAction> buttonActions;

        /// <summary>
        /// ボタンに処理を追加する(既存の登録は消さない)。
        /// </summary>
        public void Initialize(params ButtonAction[] actions)
        {
            // The list is made on the first Initialize, and until then every pointer event does
            // nothing.
            if (buttonActions == null)
            {
                buttonActions = new List<ButtonAction>();
            }
            buttonActions.AddRange(actions);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            Execute(ButtonEventTrigger.OnDown);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            Execute(ButtonEventTrigger.OnRelease);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            Execute(ButtonEventTrigger.OnClick);
        }

        /// <summary>
        /// trigger に登録された処理を登録順に呼ぶ。
        /// </summary>
        private void Execute(ButtonEventTrigger trigger)
        {
            if (buttonActions == null) return;

            // コールバック内で Initialize されても列挙が壊れないようにコピーを回す
            foreach (var buttonAction in buttonActions.ToArray())
            {
                if (buttonAction.Trigger != trigger || buttonAction.Action == null) continue;

                buttonAction.Action();
            }
        }
    }
}
