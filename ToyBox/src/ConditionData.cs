/*
 * Holds the dust conditions as a data asset, reached through ScriptableObjectBase Instance, and
 * finds one condition by ID. Each entry pairs an ID with its sprite and a display name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ほこりんの状態(コンディション)のマスターデータ
/// </summary>
[CreateAssetMenu(menuName = "ScriptableObject/Create ConditionData", fileName = "ConditionData")]
public class ConditionData : ScriptableObjectBase<ConditionData>
{
    [SerializeField, Header("状態一覧")]
    private List<ConditionInfo> conditionInfos;

    /// <summary>
    /// IDが一致する状態。無ければnull。
    /// </summary>
    public ConditionInfo GetConditionInfo(int conditionId)
    {
        // List.Find returns the first entry with the ID, so if two entries share an ID the later
        // one is never found.
        return conditionInfos.Find(a => a.ConditionId == conditionId);
    }

    [Serializable]
    public class ConditionInfo
    {
        [SerializeField, Header("状態ID(1は通常)")]
        private int conditionId;
        [SerializeField, Header("状態の画像")]
        private Sprite defaultSprite;
        [SerializeField, Header("状態名")]
        private string description;

        public int ConditionId { get { return conditionId; } }
        public Sprite DefaultSprite { get { return defaultSprite; } }
        public string Description { get { return description; } }
    }
}
