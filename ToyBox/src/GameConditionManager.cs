/// <summary>
/// ほこりの状態(コンディション)と、その状態が続く残り回数を管理するクラス
/// <para/>
/// SearchGameSceneControllerのGetNextSimulatedCondition/GetNextSimulatedRemainingCountはこのクラスの規則を写しているので、
/// 規則を変える時は両方を合わせること。
/// </summary>
public class GameConditionManager
{
    /// <summary>
    /// 通常の状態ID
    /// </summary>
    private const int NORMAL_CONDITION_ID = 1;

    /// <summary>
    /// 状態が変わった時の残り回数
    /// </summary>
    private const int DEFAULT_REMAINING_COUNT = 3;

    //状態を表示するアイコン
    private readonly ConditionIconViewer conditionIconViewer;

    /// <summary>
    /// 今の状態ID
    /// </summary>
    public int CurrentConditionId { get; private set; }

    /// <summary>
    /// 今の状態が続く残り回数。通常の状態では減らない
    /// </summary>
    public int RemainingCount { get; private set; }

    /// <summary>
    /// 通常の状態で始める
    /// </summary>
    /// <param name="conditionIconViewer">状態を表示するアイコン</param>
    public GameConditionManager(ConditionIconViewer conditionIconViewer)
    {
        this.conditionIconViewer = conditionIconViewer;
        ConditionTransition(NORMAL_CONDITION_ID);
    }

    /// <summary>
    /// 状態を変える。残り回数は最初からになる
    /// </summary>
    /// <param name="conditionId">次の状態ID</param>
    public void ConditionTransition(int conditionId)
    {
        CurrentConditionId = conditionId;
        RemainingCount = DEFAULT_REMAINING_COUNT;
        conditionIconViewer.SetCondition(conditionId);
    }

    /// <summary>
    /// 保存しておいた残り回数に戻す(ConditionTransitionの後に呼ぶ)
    /// </summary>
    /// <param name="remainingCount">残り回数</param>
    public void SetLastRemainingCount(int remainingCount)
    {
        RemainingCount = remainingCount;
    }

    /// <summary>
    /// 家具が渡した状態IDで、今の状態が続くかを判定する
    /// </summary>
    /// <param name="conditionId">家具を調べた後の状態ID</param>
    /// <returns>今と同じ状態か通常の状態なら今の状態が続く(true)</returns>
    public bool IsKeepCondition(int conditionId)
    {
        return conditionId == CurrentConditionId || conditionId == NORMAL_CONDITION_ID;
    }

    /// <summary>
    /// 今の状態が続いた時に残り回数を1減らす。0になったら通常の状態に戻る
    /// </summary>
    public void UpdateRemaining()
    {
        if (CurrentConditionId == NORMAL_CONDITION_ID)
        {
            return;
        }

        RemainingCount--;
        if (RemainingCount <= 0)
        {
            ConditionTransition(NORMAL_CONDITION_ID);
        }
    }
}
