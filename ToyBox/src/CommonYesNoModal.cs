using System;
using ToyBox;
using UnityEngine;

/// <summary>
/// シンプルなYesNoモーダル
/// </summary>
public class CommonYesNoModal : CommonMessageModal
{
    [SerializeField, Header("決定/肯定/Yesボタン")]
    UIButton yesButton;

    [SerializeField, Header("キャンセル/否定/Noボタン")]
    UIButton noButton;

    /// <summary>
    /// Reset on each open, then stays false unless Yes was pressed, which matters if the window
    /// closes some other way.
    /// </summary>
    bool result;

    Action<bool> resultCallBack;

    protected override void OnBeforeOpen()
    {
        result = false;

        if (yesButton != null)
        {
            yesButton.Initialize(new ButtonAction(ButtonEventTrigger.OnClick, () => OnButtonClick(true)));
        }

        if (noButton != null)
        {
            noButton.Initialize(new ButtonAction(ButtonEventTrigger.OnClick, () => OnButtonClick(false)));
        }
    }

    protected override void OnAfterClose()
    {
        // Runs after close, so the callback must be set before the window is hidden.
        resultCallBack(result);
    }

    /// <summary>
    /// ボタンをクリックした時にコールされる
    /// </summary>
    /// <param name="buttonResult">押したボタンの結果</param>
    private void OnButtonClick(bool buttonResult)
    {
        result = buttonResult;
        Hide();
    }

    /// <summary>
    /// Yes/Noを選択後のコールバック
    /// </summary>
    public void SetCallBack(Action<bool> resultCB)
    {
        resultCallBack = resultCB;
    }
}
