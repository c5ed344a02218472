/*
 * Shows a banner that closes itself displaySeconds after opening, by starting the base class's
 * HideAfter coroutine.
 */
using UnityEngine;

/// <summary>
/// お休みモードでうまく隠れられたことを知らせるバナー
/// </summary>
public class HideGoodBanner : BannerController
{
    [SerializeField]
    [Header("表示する秒数")]
    private float displaySeconds = 2.0f;

    protected override void OnAfterOpen()
    {
        StartCoroutine(HideAfter(displaySeconds));
    }
}
