/*
 * Terms-of-use confirmation modal. Like UserTermsModal, it loads the terms text from the server
 * before opening. Its yes button records the click and closes the modal. The callback from
 * SetButtonCallBack runs in OnAfterClose, so it fires only after closing and only if yes was
 * clicked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ToyBox.ModalControllerを継承した、UserTermsConfirmation Modalを管理するクラス
/// </summary>
public class UserTermsYesNoModal : ToyBox.ModalController
{
    [SerializeField]
    private ToyBox.UIButton yesButton;

    //利用規約用のメインテキスト
    [SerializeField]
    private Text mainText = null;

    private Action onClickYesButton;
    private bool isYesButtonClicked;

    /// <summary>
    /// ボダンのコールバック設定
    /// </summary>
    public void SetButtonCallBack(Action onClickYesButtonCB)
    {
        // The yes button gets its actions only here, so this must be called before the user can
        // press yes.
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

    protected override void OnBeforeOpen()
    {
        base.OnBeforeOpen();

        //_5.userTermsApi
        AskTerms();
    }

    /// <summary>
    /// サーバーに利用規約を聞く処理
    /// </summary>
    private void AskTerms()
    {
        Api.CallGettermsApi((string terms) => { InportTerms(terms); });
    }

    /// <summary>
    /// 利用規約をモーダルにインポートする処理
    /// </summary>
    private void InportTerms(string terms)
    {
        mainText.text = terms;
    }
}
