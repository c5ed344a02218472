using ToyBox;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ToyBox.ModalControllerを継承した、部屋解除モーダルを管理するクラス
/// </summary>
public class ReleaseRoomModal : ModalController
{
    //アクションボタン
    [SerializeField]
    private UIButton releaseButton = null;

    //部屋解除のAnimator
    private Animator releaseAnimator = null;

    /// <summary>
    /// 初期化
    /// </summary>
    private void Start()
    {
        // Enabling the Animator starts the release effect, and the modal hides at the same time
        // instead of waiting for it.
        releaseButton.Initialize(new ButtonAction(ButtonEventTrigger.OnClick, OnReleaseRoom));
    }

    /// <summary>
    /// 外部から、初期化
    /// </summary>
    /// <param name="releaseAnimator">部屋解除の演出を制御するAnimator</param>
    public void Initialize( Animator releaseAnimator )
    {
        // Must be called before the release button is pressed, or OnReleaseRoom has no Animator to
        // enable.
        this.releaseAnimator = releaseAnimator;
    }

    /// <summary>
    /// 部屋解除演出処理
    /// </summary>
    private void OnReleaseRoom()
    {
        //部屋解除演出のAnimatorを有効化
        releaseAnimator.enabled = true;

        //モーダルの終了
        Hide();
    }
}
