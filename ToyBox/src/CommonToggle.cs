/*
 * Shows one of two GameObjects for an on or off state and remembers which state was set. Active
 * reads the last value passed to SetActive, which is false before the first call whatever the
 * objects' scene state.
 */
using UnityEngine;

/// <summary>
/// 簡易的な有効・無効で表示を切り替えるトグル機能を実装するスクリプト<para/>
/// onEnabledObjectとonDisabledObjectに有効・無効の時に表示させたいゲームオブジェクトを登録してください。
/// </summary>
public class CommonToggle : MonoBehaviour
{
    /// <summary>
    /// Trueなら<see cref="onEnabledObject"/>表示、Falseなら<see cref="onDisabledObject"/>を表示する
    /// </summary>
    public bool Active
    {
        get => currentActive;
        set => SetActive(value);
    }

    [SerializeField, Header("ON時に表示させるオブジェクト")]
    GameObject onEnabledObject;

    [SerializeField, Header("OFF時に表示させるオブジェクト")]
    GameObject onDisabledObject;

    bool currentActive;

    /// <summary>
    /// トグルの表示を切り替える（通常はプロパティで設定するので呼ぶ必要はありません）
    /// </summary>
    public void SetActive(bool isActive)
    {
        // Both objects are set on every call, so exactly one of them is shown.
        onEnabledObject.gameObject.SetActive(isActive);
        onDisabledObject.gameObject.SetActive(!isActive);
        currentActive = isActive;
    }
}
