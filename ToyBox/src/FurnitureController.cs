/*
 * Each piece of furniture reports taps to one registered callback, shows or hides its guide
 * particle, and rolls rewards from the FurnitureModel given by Initialize. A search asks it for a
 * dust amount, a found character filtered by the current condition, and the condition after the
 * search. None of these rolls changes the model; only AddCharacterInfo adds to its character list.
 * Initialize must run before any roll, because every roll reads furnitureModel.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 部屋の家具の入力を受け取り、調べた時に手に入るほこり・キャラと状態の変化を決めるクラス
/// </summary>
public class FurnitureController : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// 出現率の基準(%)
    /// </summary>
    private const int MAX_ENCOUNTER_RATE = 100;

    /// <summary>
    /// 家具ID。RoomManagerが1から家具の数までの連番として扱う
    /// </summary>
    [SerializeField]
    [Header("家具ID(1から連番)")]
    private int furnitureId;

    [SerializeField]
    [Header("調べる家具を知らせるパーティクル")]
    private GameObject navigationParticle;

    /// <summary>
    /// サーバーから受け取った家具のデータ
    /// </summary>
    [SerializeField]
    [Header("起動時にサーバーの情報が登録される")]
    private FurnitureModel furnitureModel;

    //家具が選ばれた時に呼ばれるコールバック
    private Action<FurnitureController> onFurnitureSelected;

    /// <summary>
    /// 家具IDのゲッターのみのプロパティ
    /// </summary>
    public int FurnitureId { get { return furnitureId; } }

    /// <summary>
    /// 家具のデータを登録する
    /// </summary>
    /// <param name="furnitureModel">家具のデータ</param>
    public void Initialize(FurnitureModel furnitureModel)
    {
        this.furnitureModel = furnitureModel;
    }

    /// <summary>
    /// 家具が選ばれた時のコールバックを登録する。探索フェーズに入るたびに呼ばれるので、追加ではなく置き換える
    /// </summary>
    /// <param name="onFurnitureSelected">SearchGameSceneControllerに実装されているメソッドです</param>
    public void SetCallBack(Action<FurnitureController> onFurnitureSelected)
    {
        this.onFurnitureSelected = onFurnitureSelected;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onFurnitureSelected != null)
        {
            // The controller passes itself, so one handler can serve every piece of furniture and
            // read FurnitureId or roll on it.
            onFurnitureSelected(this);
        }
    }

    /// <summary>
    /// 見つかるキャラを追加する
    /// </summary>
    /// <param name="charaInfo"></param>
    public void AddCharacterInfo(FurnitureModel.CharacterInfo charaInfo)
    {
        furnitureModel.AddCharacterInfo(charaInfo);
    }

    /// <summary>
    /// ナビゲーターを表示させる
    /// </summary>
    public void SetNavigationParticle()
    {
        navigationParticle.SetActive(true);
    }

    /// <summary>
    /// ナビゲーターを消す
    /// </summary>
    public void DeleteNavigationParticle()
    {
        navigationParticle.SetActive(false);
    }

    /// <summary>
    /// 手に入るほこりの数を決める
    /// </summary>
    /// <returns>最小数から最大数まで(両方含む)のどれか</returns>
    public int GetBuddyDust()
    {
        // Unity's integer Random.Range leaves out the upper bound, hence the +1. MinDust 3 and
        // MaxDust 5 give Range(3, 6), so the result is 3, 4 or 5.
        return UnityEngine.Random.Range(furnitureModel.MinDust, furnitureModel.MaxDust + 1);
    }

    /// <summary>
    /// 見つかるキャラを決める
    /// </summary>
    /// <param name="conditionId">今のほこりの状態ID。この状態で出るキャラだけが対象</param>
    /// <returns>見つからなかった時はnullを返却する</returns>
    public RewardCharacterInfo GetRewardCharacter(int conditionId)
    {
        // 0～99を一回引き、出現率を登録順に足していって、引いた数を超えたキャラが見つかる
        // 例えば50%と10%のキャラなら、0～49で1体目、50～59で2体目、60以上は見つからない
        int lottery = UnityEngine.Random.Range(0, MAX_ENCOUNTER_RATE);
        // Rates of characters for other conditions are never added, so they take up none of the
        // 100. If the matching rates add up to 100 or more, someone is always found.
        int rateSum = 0;
        foreach (var charaInfo in furnitureModel.CharacterInfoList)
        {
            if (charaInfo.ConditionId != conditionId)
            {
                continue;
            }

            rateSum += charaInfo.EncounterRate;
            if (lottery < rateSum)
            {
                // The reward is built from the character ID alone.
                return new RewardCharacterInfo(charaInfo.CharaId);
            }
        }

        return null;
    }

    /// <summary>
    /// 調べた後の状態IDを決める
    /// </summary>
    /// <param name="currentConditionId">今のほこりの状態ID</param>
    /// <returns>変化前の状態が今の状態と同じなら変化後の状態、それ以外は家具の初期状態</returns>
    public int GetChangeCondition(int currentConditionId)
    {
        var conditionInfo = furnitureModel.Condition;
        // A null Condition means this furniture never changes the state, so the default ID is
        // returned. Example: with Before 1, After 3 and Default 1, a current ID of 1 gives 3 and a
        // current ID of 2 gives 1.
        if (conditionInfo != null && conditionInfo.BeforeConditionId == currentConditionId)
        {
            return conditionInfo.AfterConditionId;
        }

        return furnitureModel.DefaultConditionId;
    }
}
