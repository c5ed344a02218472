/*
 * Runs the hide-mode mini game inside a banner. Before opening, it fills the enemy meter, derives
 * a time limit from the enemy meter count, and wires the input controller to subtract from the
 * HideMeter. After opening, it starts the HideMeter from BuddyCount and the countdown, and each
 * countdown tick adds one to the enemy meter. Whichever ends first, the hide meter reaching zero
 * or the time running out, sets isFinished. It then stops the other, reports (meter emptied,
 * remaining value) through OnFinished and hides the banner. Until then, Update moves each
 * character toward the centre in step with the remaining meter.
 */
using System;
using UnityEngine;

/// <summary>
/// お休みモードを管理するクラス、内容はほとんどゲームマネージャー状態
/// </summary>
public class HideModeBanner : BannerController
{
    /// <summary>
    /// 制限時間の最大値
    /// </summary>
    private const int MAX_REMAINING_TIME = 28;
    /// <summary>
    /// 制限時間の最小値
    /// </summary>
    public const int MIN_REMAINING_TIME = 3;

    [SerializeField]
    [Header("入力制御クラス")]
    private HideModeInputController inputController;

    [SerializeField]
    [Header("隠れ中の残カウントメーター")]
    private HideMeter hideMeter;

    [SerializeField]
    [Header("敵の行動メーター")]
    private EnemyMeter enemyMeter;

    [SerializeField]
    [Header("カウントダウン表示用")]
    private CountDownText countDownText;

    /// <summary>
    /// Every controller in this array is moved on each frame while the game runs.
    /// </summary>
    [SerializeField]
    private HideModeCharaController[] hideModeCharaControllers;

    //勝敗がきまった、もしくは時間切れになった時中の内容だった時に処理をさせないためのフラグ
    private bool isFinished;

    //可動辺の速さを調整する為に必要な値
    private int maxRemainingValue;

    //お休みモードが終わったときに呼ばれるコールバック
    public Action<bool, int> OnFinished { get; set; }

    //隠れているほこりの数
    public int BuddyCount { get; set; }

    //敵のメーターの初期値
    public int EnemyMeterCount { get; set; }

    //バナーが開ききったらスタートするかどうかを判定するフラグ
    private bool isStart;

    void Update()
    {
        if (isStart)
        {
            // For example, a maximum of 30 with 12 remaining gives 0.4 for every character.
            float meterRate = (float)hideMeter.RemainingValue / maxRemainingValue;
            for (int i = 0; i < hideModeCharaControllers.Length; ++i)
            {
                hideModeCharaControllers[i].Move(meterRate);
            }
        }
    }

    protected override void OnBeforeOpen()
    {
        // EnemyMeterCount sets both the starting enemy gauge and, below, the time limit.
        enemyMeter.SetGaugeCount(EnemyMeterCount);
        SetRemainingTime(EnemyMeterCount);

        // DecreaseHideMeter receives the amount for each input and subtracts it from the hide
        // meter.
        inputController.Initialize(BuddyCount, DecreaseHideMeter);

        // Registered here and released in OnAfterClose, so the Knead sound key exists only while
        // the banner is open.
        ToyBox.AudioManager.Instance.RegisterSe("Knead", "knead");

        // Keeps Update idle during the opening animation; the game begins in OnAfterOpen.
        isStart = false;
    }

    protected override void OnAfterOpen()
    {
        hideMeter.StartMeter(BuddyCount, OnHideMeterFinished);
        // Read back after StartMeter, so it equals BuddyCount unless the meter clamped a negative
        // value to 0.
        maxRemainingValue = hideMeter.RemainingValue;

        inputController.SetInputEnable(true);
        // The overload without a start value counts down from the time already set in
        // OnBeforeOpen.
        countDownText.StartCountDown(OnTimeUp, OnUpdateCountDown);

        isStart = true;
    }

    protected override void OnAfterClose()
    {
        ToyBox.AudioManager.Instance.ReleaseSe("Knead");
    }

    #region ゲーム制御
    /// <summary>
    /// お休みモードの残カウントメーターを減らす
    /// </summary>
    /// <param name="decreasePower">減少する値</param>
    private void DecreaseHideMeter(int decreasePower)
    {
        hideMeter.RemainingValue -= decreasePower;
        ToyBox.AudioManager.Instance.PlaySe("Knead", false);
    }

    /// <summary>
    /// 制限時間を取得して代入する
    /// </summary>
    /// <param name="meterCount">敵のゲージ</param>
    private void SetRemainingTime(int meterCount)
    {
        // More enemy meter means less time. For example, a meter count of 10 gives 18 seconds.
        int remainingTime = MAX_REMAINING_TIME - meterCount;

        // A meter count of 27 gives 1, which is raised to 3. A count of -5 gives 33, which is
        // capped at 28.
        countDownText.RemainingTime = Mathf.Clamp(remainingTime, MIN_REMAINING_TIME, MAX_REMAINING_TIME);
    }

    /// <summary>
    /// 制限時間式の更新が行われた時に行う処理
    /// </summary>
    private void OnUpdateCountDown()
    {
        // Each countdown tick, and the initial time assignment if a callback is already stored,
        // adds one to the enemy gauge.
        enemyMeter.AddGauge(1);
    }

    /// <summary>
    /// 残カウントメーターの値が０になったらイベント付きの敵の行動バナーを表示させる
    /// </summary>
    private void OnHideMeterFinished()
    {
        // The hide meter can report completion more than once, and time-up can also arrive; only
        // the first outcome is handled.
        if (isFinished)
        {
            return;
        }

        isFinished = true;

        inputController.SetInputEnable(false);
        // Stops the countdown so OnTimeUp cannot also fire.
        countDownText.StopCountDown();

        if (OnFinished != null)
        {
            // true means the meter was emptied, so the remaining value passed here is 0.
            OnFinished(true, hideMeter.RemainingValue);
        }

        Hide();

        // Reset to 0 after Hide, once this outcome has been reported.
        maxRemainingValue = 0;
    }

    /// <summary>
    /// 時間切れ時の処理（敵の行動バナーを表示させる）
    /// </summary>
    private void OnTimeUp()
    {
        if (isFinished)
        {
            return;
        }

        isFinished = true;

        // Stops the automatic decrease. Any later hide-meter completion is ignored through
        // isFinished.
        hideMeter.StopMeter();
        inputController.SetInputEnable(false);

        if (OnFinished != null)
        {
            // false means time ran out. The caller receives how much of the meter was left.
            OnFinished(false, hideMeter.RemainingValue);
        }

        Hide();

        maxRemainingValue = 0;
    }

    #endregion
}
