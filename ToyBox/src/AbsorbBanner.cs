/*
 * Shows how much dust the cleaning robot took. When the banner opens it writes the before and lost
 * counts and picks a per-stage picture, and once it has opened it starts a timed close. The caller
 * sets OriginBuddyCount, LostBuddyCount and CurrentStage before showing it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// おそうじロボにほこりを吸われたことを知らせるバナー
/// </summary>
public class AbsorbBanner : BannerController
{
    [SerializeField]
    [Header("吸われる前のほこりの数")]
    private Text originBuddyText;

    [SerializeField]
    [Header("吸われたほこりの数")]
    private Text lostBuddyText;

    [SerializeField]
    [Header("吸われたほこりの画像")]
    private Image absorbedImage;

    /// <summary>
    /// ステージごとの吸われたほこりの画像(ステージID 1 が要素 0)
    /// </summary>
    [SerializeField]
    private Sprite[] absorbedSprites;

    [SerializeField]
    [Header("表示する秒数")]
    private float displaySeconds = 2.0f;

    /// <summary>
    /// 吸われる前のほこりの数
    /// </summary>
    public int OriginBuddyCount { get; set; }

    /// <summary>
    /// 吸われたほこりの数
    /// </summary>
    public int LostBuddyCount { get; set; }

    /// <summary>
    /// 吸われたほこりの画像を選ぶステージID
    /// </summary>
    public int CurrentStage { get; set; }

    protected override void OnBeforeOpen()
    {
        originBuddyText.text = OriginBuddyCount.ToString();
        lostBuddyText.text = LostBuddyCount.ToString();
        // CurrentStage must run from 1 to the length of absorbedSprites, because stage 1 reads
        // element 0. A value of 0, or one past the array, throws.
        absorbedImage.sprite = absorbedSprites[CurrentStage - 1];
    }

    protected override void OnAfterOpen()
    {
        StartCoroutine(HideAfter(displaySeconds));
    }
}
