/*
 * Animates icons on the reward screen with DOTween. The player icon first flips to face its
 * target, then slides there over one second. Buddy and character icons hop once at a given
 * position and then hide. Awake records the offset between the condition icon viewer and the
 * player icon, and Update reapplies that offset every frame, so the condition icons follow the
 * player icon during its tweens. All pop-up icons share the parent iconTransform, which is moved
 * to the requested position before each hop.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// プレイヤーやほこりのアイコン移動に関するビューワー
/// </summary>
public class GameRewardEffectViewer : MonoBehaviour
{
    [SerializeField]
    [Header("アイコンの親オブジェクト")]
    private RectTransform iconTransform;

    [SerializeField]
    [Header("ほこりアイコン")]
    private Image buddyIcon;
    [SerializeField]
    [Header("通常表示用のキャラアイコン")]
    private Image defaultCharaIcon;
    [SerializeField]
    [Header("シルエット表示用のキャラアイコン")]
    private Image shadowCharaIcon;

    [SerializeField]
    [Header("移動演出用のプレイヤーアイコン")]
    Image playerIcon;

    [SerializeField]
    [Header("状態表示用アイコン")]
    private ConditionIconViewer conditionIconViewer;
    Vector3 distanceIconToPlayer;

    /// <summary>
    /// プレイヤーのアイコンのゲッターのみのプロパティ
    /// </summary>
    public Image PlayerIcon { get { return playerIcon; } }

    /// <summary>
    /// 移動時に使用する、アイコンとプレイヤーとの距離の取得
    /// </summary>
    private void Awake()
    {
        // The offset is in local coordinates. For example, condition icons at (40, 60) and the
        // player at (0, 0) give (40, 60).
        distanceIconToPlayer = conditionIconViewer.transform.localPosition - playerIcon.transform.localPosition;
    }

    void Update()
    {
        //プレイヤーアイコンがいるローカルポジションと、アイコンとの距離が常に同じになるよう
        //プレイヤーアイコンの相対移動量をアイコンに足すことで、移動予定位置をアイコンの予定位置に常に代入する
        Vector3 nextIconPosition = playerIcon.transform.localPosition + distanceIconToPlayer;
        // Runs every frame, so the condition icons track the player even while DOMove is tweening
        // it.
        conditionIconViewer.transform.localPosition = nextIconPosition;
    }

    #region Public Methods

    /// <summary>
    /// プレイヤーアイコンを動かす
    /// </summary>
    /// <param name="position">目的地のポジション</param>
    /// <param name="onFinished">移動が完了したときに呼ばれるコールバック</param>
    public void MovePlayerIcon(Vector3 position, Action onFinished = null)
    {
        // Facing is decided from the current position before the tween starts. After the move, the
        // two positions would be equal.
        SetPlayerDirection(position);
        //一秒で動く
        playerIcon.rectTransform.DOMove(position, 1)
        .OnComplete(
            () =>
            {
                // The callback is optional, so a null check guards the call when the tween
                // completes.
                if (onFinished != null)
                {
                    onFinished();
                }
            }
        );
    }

    //進行方向に顔を向ける
    private void SetPlayerDirection(Vector3 position)
    {

        Vector3 scale = playerIcon.transform.localScale;

        // Moving right gives x scale -1 (mirrored). Moving left, or to the same x, gives 1. The y
        // and z scale keep their current values.
        scale.x = playerIcon.rectTransform.position.x < position.x ? -1 : 1;


        playerIcon.transform.localScale = scale;
    }

    /// <summary>
    /// プレイヤーアイコンを指定した位置に置く
    /// </summary>
    /// <param name="position"></param>
    public void SetPlayerPosition(Vector2 position)
    {
        // The Vector2 converts implicitly to a Vector3 with z set to 0.
        playerIcon.rectTransform.position = position;
    }

    /// <summary>
    /// プレイヤーアイコンの位置を取得する
    /// </summary>
    /// <returns></returns>
    public Vector3 GetPlayerPosition()
    {
        return playerIcon.rectTransform.position;
    }

    /// <summary>
    /// ほこりアイコンを表示する
    /// </summary>
    /// <param name="position">ほこりアイコンを出す位置</param>
    /// <param name="onFinished">ほこりアイコンが消えたときに呼ばれるコールバック</param>
    public void PopUpBuddyIcon(Vector3 position, Action onFinished = null)
    {
        PopUpIcon(buddyIcon, position, onFinished);
    }

    /// <summary>
    /// キャラアイコンを表示する（保有した時に呼ばれる)
    /// </summary>
    /// <param name="position">キャラアイコンを表示する位置</param>
    /// <param name="charaId">表示するキャラのID</param>
    /// <param name="onFinished">キャラアイコンが消えたときに呼ばれるコールバック</param>
    public void PopUpDefaultCharaIcon(Vector3 position, int charaId, Action onFinished = null)
    {
        // The sprite is swapped before the hop, so the icon appears with the right character from
        // the first frame.
        defaultCharaIcon.sprite = CharacterData.Instance.GetCharaData(charaId).DefaultSprite;
        PopUpIcon(defaultCharaIcon, position, onFinished);
    }

    /// <summary>
    /// キャラアイコンをシルエットで表示する（捕捉失敗時に呼ばれる）
    /// </summary>
    /// <param name="position">キャラアイコンを表示する位置</param>
    /// <param name="charaId">表示するキャラのID</param>
    /// <param name="onFinished">キャラアイコンが消えたときに呼ばれるコールバック</param>
    public void PopUpShadowCharaIcon(Vector3 position, int charaId, Action onFinished = null)
    {
        // Uses the same DefaultSprite as PopUpDefaultCharaIcon; only the target Image differs.
        shadowCharaIcon.sprite = CharacterData.Instance.GetCharaData(charaId).DefaultSprite;
        PopUpIcon(shadowCharaIcon, position, onFinished);
    }

    /// <summary>
    /// アイコンを表示させる
    /// </summary>
    /// <param name="image">表示させるアイコン</param>
    /// <param name="position">表示させる位置</param>
    /// <param name="onFinished">アイコンが消えたときに呼ばれるコールバック</param>
    private void PopUpIcon(Image image, Vector3 position, Action onFinished)
    {
        // The icon is activated here and deactivated again when the hop finishes.
        image.gameObject.SetActive(true);
        // The parent moves first, and the jump's end point below is read afterwards, so the hop
        // lands where the image now sits.
        iconTransform.position = position;
        //上に少し飛び出してから消えていく
        image.rectTransform.DOJump(image.rectTransform.position, 3, 1, 1)
            .OnComplete(
                () =>
                {
                    if (onFinished != null)
                    {
                        onFinished();
                    }
                    // The callback runs before the image is hidden. A callback that pops the same
                    // icon again will therefore have it switched off right after.
                    image.gameObject.SetActive(false);
                }
            );
    }

    /// <summary>
    /// 状態異常用のアイコンを表示するクラスを取得する
    /// </summary>
    /// <returns></returns>
    public ConditionIconViewer GetConditionIconViewer()
    {
        // Callers use this to drive the condition icons, which Update keeps beside the player
        // icon.
        return conditionIconViewer;
    }
    #endregion

}
