/*
 * Announces the approaching cleaning robot and closes itself displaySeconds after it has opened.
 */
using UnityEngine;

/// <summary>
/// おそうじロボが近づいてきたことを知らせるバナー
/// </summary>
public class EnemyEncountBanner : BannerController
{
    [SerializeField]
    [Header("表示する秒数")]
    private float displaySeconds = 2.0f;

    protected override void OnAfterOpen()
    {
        StartCoroutine(HideAfter(displaySeconds));
    }
}
