/*
 * Shows a whole-second countdown in a UI Text. StartCountDown sets the starting value and stores
 * the two callbacks, then runs a coroutine that lowers RemainingTime by one each second. The
 * RemainingTime setter clamps negatives to zero, writes the value with two digits and calls the
 * stored decrease callback on every assignment. When the value reaches zero the coroutine ends and
 * calls the completion callback. StopCountDown halts the coroutine, so the completion callback
 * does not run.
 */
using System.Collections;
using System;
using UnityEngine;
using UnityEngine.UI;
using ToyBox;


public class CountDownText : MonoBehaviour
{

    [SerializeField]
    private Text remainingText; //表示テキスト

    private int remainingTime; //テキストの値

    //時間いっぱいに成った時に呼ばれるコールバック
    private Action onComplete;
    //タイマーの値が変わった時に呼ばれるコールバック
    private Action onDecreased;

    //カウントダウン用のコルーチン
    private Coroutine coroutine;

    public int RemainingTime
    {
        get { return remainingTime; }
        set
        {
            remainingTime = value;

            if (remainingTime < 0)
            {
                remainingTime = 0;
            }

            // D2 pads to at least two digits: 5 becomes "05", 0 becomes "00", and 123 stays "123".
            remainingText.text = remainingTime.ToString("D2");
            //2桁表示

            if (onDecreased != null)
            {
                onDecreased();
            }
        }
    }

    /// <summary>
    /// 現在の値を表示する
    /// </summary>
    /// <param name="onCompleteCB">カウントが０になった時に呼ばれるコールバック</param>
    /// <param name="onDecreasedCB">カウントが動いた時に呼ばれるコールバック</param>
    public void StartCountDown(Action onCompleteCB = null, Action onDecreasedCB = null)
    {
        // Restarts from whatever value is currently shown. If that value is already 0, the first
        // tick computes -1, clamps it to 0, plays the count sound and completes.
        StartCountDown(RemainingTime, onCompleteCB, onDecreasedCB);
    }

    /// <summary>
    /// 指定した値から表示する
    /// </summary>
    /// <param name="startTime">指定するタイマーの初期値</param>
    /// <param name="onCompleteCB">カウントが０になった時に呼ばれるコールバック</param>
    /// <param name="onDecreasedCB">カウントが動いた時に呼ばれるコールバック</param>
    public void StartCountDown(int startTime, Action onCompleteCB = null, Action onDecreasedCB = null)
    {
        RemainingTime = startTime;

        onComplete = onCompleteCB;
        onDecreased = onDecreasedCB;

        // A countdown still running is stopped first, so only one coroutine counts.
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
        coroutine = StartCoroutine(OnCountDownCoroutine());
    }

    /// <summary>
    /// カウントを数えるメソッド
    /// </summary>
    /// <returns></returns>
    private IEnumerator OnCountDownCoroutine()
    {

        while (true)
        {
            // The first decrement comes one second after start, so a start of 10 completes after
            // about ten seconds.
            yield return new WaitForSeconds(1);

            RemainingTime -= 1;

            // The sound plays on each tick that leaves 4 or less, including the final 0. From any
            // start above 4 it plays five times: at 4, 3, 2, 1 and 0.
            if (RemainingTime <= 4)
            {
                ToyBox.AudioManager.Instance.QuickPlaySe("count");
            }

            if (RemainingTime <= 0)
            {
                break;
            }

        }

        if (onComplete != null)
        {
            onComplete();
        }
    }

    /// <summary>
    /// タイマーを止めるメソッド
    /// </summary>
    public void StopCountDown()
    {
        // Ends the tick loop before it reaches zero, so onComplete is not called.
        StopCoroutine(coroutine);
    }
}
