/*
 * Login confirmation modal. Its yes button records the click and closes the modal. The caller's
 * callback runs only in OnAfterClose, so it fires after closing has finished and is skipped when
 * the modal closes without a yes click.
 */
using System;
using UnityEngine;

/// <summary>
/// ToyBox.ModalControllerを継承した、LoginのConfirmation Modalを管理するクラス
/// </summary>
public class LoginModal : ToyBox.ModalController
{
    [SerializeField]
    private ToyBox.UIButton yesButton;
    private Action onClickYesButton;
    private bool isYesButtonClicked;

    /// <summary>
    /// ボダンのコールバック設定
    /// </summary>
    public void SetButtonCallBack(Action onClickYesButtonCB)
    {
        onClickYesButton = onClickYesButtonCB;
        yesButton.Initialize(
            new ToyBox.ButtonAction(ToyBox.ButtonEventTrigger.OnClick, () => isYesButtonClicked = true),
            new ToyBox.ButtonAction(ToyBox.ButtonEventTrigger.OnClick, Hide));
    }

    protected override void OnAfterClose()
    {
        if (isYesButtonClicked)
        {
            onClickYesButton();
        }
    }
}
