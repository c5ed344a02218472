/*
 * Fills a reward popup with the caught character's sprite and name from CharacterData and its size
 * with the unit, and optionally moves its Canvas onto a given camera. It then waits displaySeconds
 * in a coroutine on this object before destroying itself and calling onFinished. Nothing is shown
 * or removed until ShowObtainEvent runs.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// キャラを捕まえた演出(レア度ごとのプレハブ)を表示し、終わったらコールバックを呼んで消えるクラス
/// </summary>
public class ObtainCharaEventController : MonoBehaviour
{
    [SerializeField]
    [Header("キャラ画像表示用")]
    private Image charaImage;

    [SerializeField]
    [Header("キャラの名前")]
    private Text charaNameText;

    [SerializeField]
    [Header("キャラのサイズ")]
    private Text charaSizeText;

    [SerializeField]
    [Header("表示する秒数")]
    private float displaySeconds = 3.0f;

    /// <summary>
    /// 捕まえたキャラを表示する
    /// </summary>
    /// <param name="charaInfo">捕まえたキャラ</param>
    /// <param name="onFinished">演出が終わって消えた時に呼ばれるコールバック</param>
    /// <param name="frontCamera">演出を映すカメラ。nullならプレハブのCanvasの設定のまま</param>
    public void ShowObtainEvent(RewardCharacterInfo charaInfo, Action onFinished, Camera frontCamera)
    {
        if (frontCamera != null)
        {
            // バナーと同じく、部屋オブジェクトより手前に出すカメラで映す
            Canvas canvas = GetComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceCamera;
            canvas.worldCamera = frontCamera;
        }

        var charaData = CharacterData.Instance.GetCharaData(charaInfo.Id);
        charaImage.sprite = charaData.DefaultSprite;
        charaNameText.text = charaData.charaname;
        // Example: a Size of 12 shows as "12" followed by Define.CHARACTER_UNIT.
        charaSizeText.text = charaInfo.Size.ToString() + Define.CHARACTER_UNIT;

        StartCoroutine(FinishAfterDisplay(onFinished));
    }

    /// <summary>
    /// 表示する秒数が過ぎたら消えてコールバックを呼ぶ
    /// </summary>
    private IEnumerator FinishAfterDisplay(Action onFinished)
    {
        yield return new WaitForSeconds(displaySeconds);

        // Destroy takes effect at the end of the frame, so the callback below still runs in this
        // frame.
        Destroy(gameObject);
        if (onFinished != null)
        {
            onFinished();
        }
    }
}
