/*
 * At startup, and only on the surviving instance, builds an overlay Canvas holding a black
 * full-screen Image, then fades that Image's alpha. FadeOut goes to opaque and FadeIn to
 * transparent, each over FADE_SECONDS and followed by the caller's callback. While a fade runs,
 * and afterwards while the cover is opaque, the Image catches raycasts, so the UI below cannot be
 * tapped.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 画面全体を覆う Image の透明度でフェードする。シーンをまたいで残る。
/// 初めは透明(StartUp はフェードインせずに始まるため)。
/// </summary>
public class FadeController : MonoSingleton<FadeController>
{
    /// <summary>
    /// フェードにかける秒数
    /// </summary>
    private const float FADE_SECONDS = 0.5f;

    /// <summary>
    /// 他の画面より手前に描く(これより手前に出すものはこの値より大きくする)
    /// </summary>
    public const int SORTING_ORDER = 1000;

    private Image fadeImage;

    protected override bool DoesNotDestroyOnLoad => true;

    protected override void Awake()
    {
        base.Awake();
        // 重複して破棄されるものは作らない
        if (Instance != this)
        {
            return;
        }

        Canvas canvas = gameObject.AddComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        canvas.sortingOrder = SORTING_ORDER;

        GameObject imageObj = new GameObject("FadeImage");
        imageObj.transform.SetParent(transform);
        fadeImage = imageObj.AddComponent<Image>();
        fadeImage.rectTransform.anchorMin = Vector2.zero;
        fadeImage.rectTransform.anchorMax = new Vector2(1f, 1f);
        // Anchors of 0..1 with a zero size delta stretch the image over the whole canvas.
        fadeImage.rectTransform.sizeDelta = Vector2.zero;
        fadeImage.color = new Color(0f, 0f, 0f, 0f);
        // 透明な間は入力を遮らない
        fadeImage.raycastTarget = false;
    }

    /// <summary>
    /// 覆いを透明にする
    /// </summary>
    public void FadeIn(Action onFinished)
    {
        Fade(0f, onFinished);
    }

    /// <summary>
    /// 画面を覆う
    /// </summary>
    public void FadeOut(Action onFinished)
    {
        Fade(1f, onFinished);
    }

    private void Fade(float alpha, Action onFinished)
    {
        // 途中のフェードは止めて、今の透明度から始める
        fadeImage.DOKill();
        fadeImage.raycastTarget = true;
        fadeImage.DOFade(alpha, FADE_SECONDS).OnComplete(() =>
        {
            // After FadeIn (alpha 0) input passes through again, while after FadeOut the opaque
            // cover keeps blocking it.
            fadeImage.raycastTarget = alpha > 0f;
            if (onFinished != null)
            {
                onFinished();
            }
        });
    }
}
