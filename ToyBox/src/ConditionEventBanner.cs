/*
 * On opening, builds the furniture sprite name from the stage and furniture IDs and loads it from
 * an atlas. After the banner has been up for displaySeconds, it hands its own close over to
 * whatever PopUpModal does.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

/// <summary>
/// 家具を調べてほこりの状態が変わることを知らせるバナー
/// <para/>
/// 表示が終わったら PopUpModal に自分の Hide を渡して状態モーダルを出し、
/// モーダルが閉じてからバナーを閉じる(Show に渡されたコールバックはその後に呼ばれる)。
/// </summary>
public class ConditionEventBanner : BannerController
{
    [SerializeField]
    [Header("状態を変えた家具の画像")]
    private Image furnitureImage;

    [SerializeField]
    private SpriteAtlas furnitureSpriteAtlas;

    /// <summary>
    /// 家具のスプライト名の書式。{0}がステージID、{1}が家具ID
    /// </summary>
    [SerializeField]
    private string furnitureSpriteNameFormat = "furniture_{0}_{1}";

    [SerializeField]
    [Header("表示する秒数")]
    private float displaySeconds = 2.0f;

    /// <summary>
    /// 家具の画像を選ぶステージID
    /// </summary>
    public int CurrentStage { get; set; }

    /// <summary>
    /// 家具の画像を選ぶ家具ID
    /// </summary>
    public int CurrentFurniture { get; set; }

    /// <summary>
    /// 表示が終わった時に呼ばれる。渡した処理(バナーを閉じる)をモーダルが閉じた時に呼んでもらう
    /// </summary>
    public Action<Action> PopUpModal { get; set; }

    protected override void OnBeforeOpen()
    {
        // With the default format, stage 2 and furniture 3 give the name furniture_2_3, which must
        // exist in furnitureSpriteAtlas.
        furnitureImage.sprite = furnitureSpriteAtlas.GetSprite(string.Format(furnitureSpriteNameFormat, CurrentStage, CurrentFurniture));
    }

    protected override void OnAfterOpen()
    {
        StartCoroutine(PopUpModalAfterDisplay());
    }

    /// <summary>
    /// 表示する秒数が過ぎたらモーダルを出す
    /// </summary>
    private IEnumerator PopUpModalAfterDisplay()
    {
        yield return new WaitForSeconds(displaySeconds);

        // PopUpModal is called without a null check, so it must be assigned before the wait ends.
        // Hide is passed as a delegate here and is not called.
        PopUpModal(Hide);
    }
}
