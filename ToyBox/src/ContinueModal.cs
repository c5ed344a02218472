/*
 * Asks whether to continue or finish. Each button records the choice and hides the modal, and
 * OnAfterClose hands the choice to the callback set by SetCallBack.
 */
using System;
using UnityEngine;

public class ContinueModal : ToyBox.ModalController
{
    [SerializeField]
    ToyBox.UIButton continueButton, finishButton;

    bool isContinue;

    Action<bool> onCompleted;

    protected override void OnBeforeOpen()
    {
        continueButton.Initialize(new ToyBox.ButtonAction(ToyBox.ButtonEventTrigger.OnClick, () =>
        {
            isContinue = true;
            Hide();
        }));

        finishButton.Initialize(new ToyBox.ButtonAction(ToyBox.ButtonEventTrigger.OnClick, () =>
        {
            isContinue = false;
            Hide();
        }));
    }

    protected override void OnAfterClose()
    {
        // Called without a null check, so SetCallBack has to run before the modal closes.
        onCompleted(isContinue);
    }

    public void SetCallBack(Action<bool> onCompleteCB)
    {
        onCompleted = onCompleteCB;
    }
}
