/*
 * Terms-of-use modal. Before each opening it requests the terms from the server and writes the
 * returned string into mainText when the callback arrives.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ToyBox.ModalControllerを継承した、Userの利用規約を管理するクラス
/// </summary>
public class UserTermsModal : ToyBox.ModalController
{
    //Terms用のテキスト欄
    [SerializeField]
    private Text mainText = null;

    protected override void OnBeforeOpen()
    {
        // The base hook runs before the request. Until the callback fires, the text keeps its
        // earlier content.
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
