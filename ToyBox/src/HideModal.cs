/*
 * Shows a time string and a yes button. Pressing the button sets a flag and hides the modal, and
 * the stored callback runs after close only if that flag was set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HideModal : ToyBox.ModalController
{
    [SerializeField] ToyBox.UIButton yesButton;
    [SerializeField] Text timeText;

    Action onClickYesButton;

    bool isYesButtonClicked;

    public void SetTime(string time)
    {
        timeText.text = time;
    }

    /// <summary>
    /// チェックマークをつけるボタンが押されたときのみ処理
    /// </summary>
    /// <param name="onClickYesButtonCB">処理内容を受け取る</param>
    public void SetButtonCallBack(Action onClickYesButtonCB)
    {
        // The callback is only stored here and runs later from OnAfterClose.
        onClickYesButton = onClickYesButtonCB;
        yesButton.Initialize(
            new ToyBox.ButtonAction(ToyBox.ButtonEventTrigger.OnClick, () => isYesButtonClicked = true),
            new ToyBox.ButtonAction(ToyBox.ButtonEventTrigger.OnClick, Hide));
    }

    protected override void OnAfterClose()
    {
        // Closing without pressing the yes button skips the callback.
        if (isYesButtonClicked) onClickYesButton();
    }
}
