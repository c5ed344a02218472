/*
 * Passes taps on the boss to a single registered action. With nothing registered, a tap does
 * nothing.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 部屋にいるボス(おそうじロボ)の入力を受け取るクラス
/// </summary>
public class EnemyController : MonoBehaviour, IPointerClickHandler
{
    //ボスがタップされた時に呼ばれるコールバック
    private Action onButtonAction;

    /// <summary>
    /// ボスをタップした後の処理を登録する(前の登録は置き換える)
    /// </summary>
    /// <param name="action">SearchGameSceneControllerに実装されているメソッドです</param>
    public void SetButtonAction(Action action)
    {
        onButtonAction = action;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onButtonAction != null)
        {
            onButtonAction();
        }
    }
}
