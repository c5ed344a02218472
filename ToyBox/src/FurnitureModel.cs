/*
 * Holds what one piece of furniture gives when searched: a dust range, a default condition ID, an
 * optional condition change, and the characters that can be found with their rates and required
 * condition. FurnitureController reads it through the getters to roll rewards. The only change
 * after construction is adding characters. The fields are serialized so Unity can show and save
 * them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 家具ごとのデータを記録するクラス（search/getstageinfo の内容）
/// </summary>
[Serializable]
public class FurnitureModel
{
    /// <summary>
    /// 家具から見つかるキャラの情報
    /// </summary>
    [Serializable]
    public class CharacterInfo
    {
        [SerializeField]
        private int charaId; //キャラのID

        [SerializeField]
        private int encounterRate; //出現率(%)

        [SerializeField]
        private int conditionId; //出現する時のほこりの状態ID

        public int CharaId { get { return charaId; } }
        public int EncounterRate { get { return encounterRate; } }
        public int ConditionId { get { return conditionId; } }

        /// <summary>
        /// Values are stored exactly as given, and nothing checks the rate range or the IDs.
        /// </summary>
        public CharacterInfo(int charaId, int encounterRate, int conditionId)
        {
            this.charaId = charaId;
            this.encounterRate = encounterRate;
            this.conditionId = conditionId;
        }
    }

    /// <summary>
    /// 家具を調べた時の状態の変化
    /// </summary>
    [Serializable]
    public class ConditionInfo
    {
        [SerializeField]
        private int beforeConditionId; //変化する前の状態ID

        [SerializeField]
        private int afterConditionId; //変化した後の状態ID

        public int BeforeConditionId { get { return beforeConditionId; } }
        public int AfterConditionId { get { return afterConditionId; } }

        public ConditionInfo(int beforeConditionId, int afterConditionId)
        {
            this.beforeConditionId = beforeConditionId;
            this.afterConditionId = afterConditionId;
        }
    }

    [SerializeField]
    private int minDust; //手に入るほこりの最小数

    [SerializeField]
    private int maxDust; //手に入るほこりの最大数

    [SerializeField]
    private int defaultConditionId; //状態が変化しない時に渡す状態ID

    [SerializeField]
    private ConditionInfo conditionInfo; //状態の変化(無い家具はnull)

    /// <summary>
    /// This list is not null after the constructor runs, because a null argument is replaced with
    /// an empty list, so AddCharacterInfo can always add.
    /// </summary>
    [SerializeField]
    private List<CharacterInfo> characterInfoList; //見つかるキャラ

    public int MinDust { get { return minDust; } }
    public int MaxDust { get { return maxDust; } }
    public int DefaultConditionId { get { return defaultConditionId; } }
    public ConditionInfo Condition { get { return conditionInfo; } }
    /// <summary>
    /// The getter returns the list itself rather than a copy, so a caller that changes it changes
    /// this model.
    /// </summary>
    public List<CharacterInfo> CharacterInfoList { get { return characterInfoList; } }

    /// <summary>
    /// FurnitureModelの初期化
    /// </summary>
    /// <param name="furnitureId">家具ID(使わない。家具IDは FurnitureController が持つ)</param>
    /// <param name="minDust">手に入るほこりの最小数</param>
    /// <param name="maxDust">手に入るほこりの最大数(この数も含む)</param>
    /// <param name="defaultConditionId">状態が変化しない時に渡す状態ID</param>
    /// <param name="conditionInfo">状態の変化。無ければnull</param>
    /// <param name="characterInfos">見つかるキャラ。nullなら空で始める</param>
    public FurnitureModel(int furnitureId, int minDust, int maxDust, int defaultConditionId, ConditionInfo conditionInfo, List<CharacterInfo> characterInfos)
    {
        this.minDust = minDust;
        this.maxDust = maxDust;
        this.defaultConditionId = defaultConditionId;
        this.conditionInfo = conditionInfo;
        // A list that is passed in is kept as is, so the caller and this model share it.
        characterInfoList = characterInfos ?? new List<CharacterInfo>();
    }

    /// <summary>
    /// 見つかるキャラを登録する
    /// </summary>
    /// <param name="characterInfo"></param>
    public void AddCharacterInfo(CharacterInfo characterInfo)
    {
        // Duplicates are not checked, so a character added twice gets two chances in the roll.
        characterInfoList.Add(characterInfo);
    }
}
