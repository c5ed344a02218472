/*
 * Looks up a condition ID in the ConditionData asset and puts its sprite on the Image of the same
 * object, which RequireComponent keeps present.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ほこりの今の状態を表示するアイコン。位置はGameRewardEffectViewerがプレイヤーアイコンに合わせて動かす
/// </summary>
[RequireComponent(typeof(Image))]
public class ConditionIconViewer : MonoBehaviour
{
    /// <summary>
    /// 状態の画像を同じオブジェクトのImageに表示する
    /// </summary>
    /// <param name="conditionId">状態ID</param>
    public void SetCondition(int conditionId)
    {
        var conditionInfo = ScriptableObjectBase<ConditionData>.Instance.GetConditionInfo(conditionId);

        // マスターに無い状態IDなら、前の画像のまま
        if (conditionInfo == null)
        {
            return;
        }

        GetComponent<Image>().sprite = conditionInfo.DefaultSprite;
    }
}
