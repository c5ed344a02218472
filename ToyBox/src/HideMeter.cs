/*
 * Tracks a count that falls both over time and through outside subtraction, shown as a shrinking
 * bar and a number. StartMeter sets the starting value and looks up a per-interval decrease in
 * HideModeLevelData, keyed by that starting value. It then runs a coroutine that subtracts the
 * decrease every AutoDecreaseInterval seconds. The RemainingValue setter clamps at zero, resizes
 * the bar in proportion to the starting value, updates the text, and calls the completion callback
 * each time a value at or below zero is assigned. StopMeter ends the coroutine so the meter can be
 * started again.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ドラムに隠れている時に表示するメーター
/// </summary>
public class HideMeter : MonoBehaviour
{
    [SerializeField]
    [Header("ゲージ表示用のImage")]
    private RectTransform hideGauge;
    [SerializeField]
    [Header("残カウント数表示テキスト")]
    private Text remainingValueText;

    //隠れているほこりの数が多いほど減少速度が低くなるデータ
    private HideModeLevelData.DecreaseData decreaseData;

    //根本的な残りの値
    private int remainingValue;
    //開始時の残りの値
    private int startRemainingValue;

    //毎秒減少するカウント数，隠れているほこりの数が多いほど低くなる
    private int decreasePower;

    //最大の大きさ
    private Vector2 maxGaugeSize;
    //　制限時間切れを知らせる為のデリゲート
    private Action onComplete;

    //毎秒減らす為のコルーチン
    private Coroutine onDecreaseCoroutine;

    /// <summary>
    /// メーターが持つ値を設定するプロパティ
    /// </summary>
    public int RemainingValue
    {
        get { return remainingValue; }
        set
        {
            remainingValue = value;

            // This also covers outside subtraction, such as HideModeBanner taking tap amounts off,
            // so either source can finish the meter.
            if (IsComleteDecreased())
            {
                remainingValue = 0;
                OnMeterCompleted();

            }

            // Runs after the clamp, so the bar width never goes negative.
            SetGaugeSize();


            remainingValueText.text = remainingValue.ToString();
        }
    }

    private void Awake()
    {
        // Captures the full bar width from the editor layout before any StartMeter shrinks it.
        maxGaugeSize = hideGauge.sizeDelta;
    }

    /// <summary>
    /// お休みモード専用のメソッド
    /// </summary>
    /// <param name="remainingValue">開始時の残りの値</param>
    /// <param name="onCompleteCB">制限時間切れを知らせる為のデリゲート</param>
    public void StartMeter(int remainingValue, Action onCompleteCB)
    {
        startRemainingValue = remainingValue;       //引数から開始時の値を設定する
        // Assigned through the property, so the text and bar reset to full. This happens before
        // the decrease data and callback are set.
        RemainingValue = startRemainingValue;

        //減少量のデータをSOから参照する
        decreaseData = HideModeLevelData.Instance.GetDecreaseData(startRemainingValue);

        //減少量を代入する
        if (decreaseData != null)
        {
            // Higher starting values can map to a different per-interval decrease, as chosen by
            // the level data.
            decreasePower = decreaseData.DecreasePerSecond;
        }
        else
        {
            AppDebug.LogError("減少量の情報が見つかりませんでした");
            // With 0, the timer never lowers the meter, so only outside subtraction can empty it.
            decreasePower = 0;
        }

        //時間切れを知らせるデリゲート
        onComplete = onCompleteCB;

        //毎秒減らす為のコルーチン
        onDecreaseCoroutine = StartCoroutine(OnMeterDecreaseCoroutine());
    }

    /// <summary>
    /// お休みモード開始時用の毎秒減少するコルーチン
    /// </summary>
    /// <returns></returns>
    private System.Collections.IEnumerator OnMeterDecreaseCoroutine()
    {
        //次のフレームから
        //同フレームで死亡してしまう(敵になってすぐ入った時の)のを防ぐため
        yield return null;

        while (true)
        {
            // The interval is read on every loop, so a change in the level data applies from the
            // next tick.
            yield return new WaitForSeconds(HideModeLevelData.Instance.AutoDecreaseInterval);

            // For example, 20 with a decrease of 3 goes 17, 14, ... 2, then -1, which is clamped
            // to 0.
            RemainingValue -= decreasePower; //そのフレームの残りの値

            if (IsComleteDecreased())
            {
                break;
            }
        }

        // The setter has already called OnMeterCompleted for this zero value, so the callback runs
        // a second time here. HideModeBanner ignores repeats through its isFinished flag.
        OnMeterCompleted();
    }

    /// <summary>
    /// メーターのサイズを変える
    /// </summary>
    private void SetGaugeSize()
    {
        // The float cast avoids integer division. With a start of 20 and 5 remaining, the ratio is
        // 0.25 and the bar is a quarter of its full width.
        float ratio = remainingValue / (float)startRemainingValue;

        float gaugeSizeX = maxGaugeSize.x * ratio;
        hideGauge.sizeDelta = new Vector2(gaugeSizeX, maxGaugeSize.y);
    }

    /// <summary>
    /// 残りの値が０以下か判定する
    /// </summary>
    /// <returns>０以下ならtrue,違うならfalse</returns>
    private bool IsComleteDecreased()
    {
        // The check is at or below zero, so values pushed under zero count as finished too.
        return remainingValue <= 0;
    }

    /// <summary>
    /// 制限時間切れでコールバックを呼ぶ
    /// </summary>
    private void OnMeterCompleted()
    {
        if (onComplete != null)
        {
            onComplete();
        }
    }

    /// <summary>
    /// お休みモードを終了する
    /// </summary>
    public void StopMeter()
    {

        if (onDecreaseCoroutine != null)
        {
            // Clearing the reference makes repeated StopMeter calls do nothing and lets StartMeter
            // run afresh.
            StopCoroutine(onDecreaseCoroutine);
            onDecreaseCoroutine = null;
            //また入ることがあるので
        }

    }
}
