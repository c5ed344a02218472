using System;
using ToyBox;
using UnityEngine;

/// <summary>
/// モーダルを生成するクラスの基底。共通のメッセージ/YesNoモーダルもここから出す。
/// </summary>
public class ModalGenerator : MonoBehaviour
{
    /// <summary>
    /// モーダルを映すカメラ。null ならプレハブの Canvas 設定のまま。
    /// </summary>
    protected Camera modalCamera;

    /// <summary>
    /// モーダルのプレハブをシーン直下に生成し、その ModalController を返す。
    /// </summary>
    /// <param name="modalPrefab">ルートに Canvas と ModalController を持つプレハブ</param>
    /// <param name="modalName">使わない(呼び出し側はどれも空を渡す)</param>
    protected ModalController InstantiateModal(GameObject modalPrefab, string modalName = "")
    {
        GameObject modal = Instantiate(modalPrefab);

        if (modalCamera != null)
        {
            Canvas canvas = modal.GetComponent<Canvas>();
            if (canvas != null)
            {
                canvas.renderMode = RenderMode.ScreenSpaceCamera;
                canvas.worldCamera = modalCamera;
            }
        }

        return modal.GetComponent<ModalController>();
    }

    /// <summary>
    /// タイトルと本文を設定した共通メッセージモーダルを表示する。
    /// </summary>
    /// <param name="onFinished">モーダルが閉じた時の処理</param>
    public void PopUpCommonMessageModal(string title, string message, Action onFinished = null)
    {
        var prefab = Resources.Load<GameObject>(Define.MODAL_PATH + Define.COMMON_MESSAGE_MODAL);
        var modal = InstantiateModal(prefab) as CommonMessageModal;
        modal.SetModalTitle(title);
        modal.SetModalMessage(message);
        modal.Show(onFinished);
    }

    /// <summary>
    /// 文言を持ったメッセージモーダルのプレハブをそのまま表示する。
    /// </summary>
    protected void PopUpCommonMessageModal(GameObject messageModalPrefab)
    {
        InstantiateModal(messageModalPrefab).Show();
    }

    /// <summary>
    /// タイトルと本文を設定した YesNo モーダルを表示する。
    /// </summary>
    /// <param name="yesNoModalPrefab">CommonYesNoModal を持つプレハブ</param>
    /// <param name="onFinished">閉じた後に Yes なら true、それ以外は false で呼ばれる</param>
    public void PopUpCommonYesNoModal(GameObject yesNoModalPrefab, string title, string message, Action<bool> onFinished)
    {
        var modal = InstantiateModal(yesNoModalPrefab) as CommonYesNoModal;
        modal.SetModalTitle(title);
        modal.SetModalMessage(message);
        modal.SetCallBack(onFinished);
        modal.Show();
    }
}
