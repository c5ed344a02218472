/*
 * Displays the dust score and can roll the shown number to a new value over about half a second at
 * a constant speed. SetScore jumps straight to the value. UpdateScore only sets the target and the
 * speed, and Update then moves the float displayScore each frame and writes its whole part.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ほこりの数(スコア)を表示するクラス
/// </summary>
public class DisplayRewardNum : MonoBehaviour
{
    /// <summary>
    /// UpdateScoreで新しい数に追いつくまでの秒数
    /// </summary>
    private const float COUNT_SECONDS = 0.5f;

    [SerializeField]
    [Header("スコア表示用")]
    private Text scoreText;

    //表示している数
    private float displayScore;
    //表示したい数
    private int targetScore;
    //1秒あたりに数える量
    private float countPerSecond;

    /// <summary>
    /// スコアをすぐに表示する
    /// </summary>
    public void SetScore(int score)
    {
        targetScore = score;
        displayScore = score;
        scoreText.text = score.ToString();
    }

    /// <summary>
    /// 表示している数から新しいスコアまで数えながら表示する
    /// </summary>
    public void UpdateScore(int score)
    {
        targetScore = score;
        // Example: showing 100 and updating to 150 gives 50 / 0.5 = 100 per second. An unchanged
        // score gives 0, and Update then returns early.
        countPerSecond = Math.Abs(targetScore - displayScore) / COUNT_SECONDS;
    }

    void Update()
    {
        if (displayScore == targetScore)
        {
            return;
        }

        float step = countPerSecond * Time.deltaTime;
        if (Math.Abs(targetScore - displayScore) <= step)
        {
            // Snapping when the gap is within one step keeps the count from overshooting the
            // target.
            displayScore = targetScore;
        }
        else
        {
            displayScore += targetScore > displayScore ? step : -step;
        }
        scoreText.text = ((int)displayScore).ToString();
    }
}
