/*
 * Holds the settings for the rest (hide) mode meter: how often it drains on its own and how many
 * swipes raise the level. It also sets how the per-swipe amount grows on level-up and keeps a
 * table of drain amounts chosen by dust count. GetDecreaseData picks the table row for the current
 * dust count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// お休み(隠れる)モードのメーター減少量のデータ
/// </summary>
[CreateAssetMenu(menuName = "ScriptableObject/Create HideModeLevelData", fileName = "HideModeLevelData")]
public class HideModeLevelData : ScriptableObjectBase<HideModeLevelData>
{
    /// <summary>
    /// レベルアップ時の減少量の増やし方
    /// </summary>
    public enum OperationType
    {
        Addition,
        Multiplication,
    }

    [SerializeField, Header("メーターが自動で減る間隔(秒)")]
    private float autoDecreaseInterval;

    [SerializeField, Header("レベルアップに必要なスワイプ回数")]
    private int levelUpBorder;

    [SerializeField, Header("レベルアップ時の減少量の増やし方")]
    private OperationType operationType;

    [SerializeField, Header("ほこりの数ごとの減少量(minBuddyCountの昇順)")]
    private List<DecreaseData> decreaseDatas;

    public float AutoDecreaseInterval { get { return autoDecreaseInterval; } }
    public int LevelUpBorder { get { return levelUpBorder; } }

    public OperationType GetOperationType()
    {
        return operationType;
    }

    /// <summary>
    /// ほこりの数に当てはまる減少量(minBuddyCountがその数以下で最大のもの)。無ければnull。
    /// </summary>
    public DecreaseData GetDecreaseData(int buddyCount)
    {
        DecreaseData result = null;
        foreach (var data in decreaseDatas)
        {
            // Keeps the row with the largest MinBuddyCount that is not above buddyCount, whatever
            // the list order. Example: with rows at 0, 10 and 50, a count of 30 picks the 10 row;
            // with rows only from 10 up, a count of 5 gives null. When rows share a minimum, the
            // first one is kept.
            if (data.MinBuddyCount <= buddyCount && (result == null || result.MinBuddyCount < data.MinBuddyCount))
            {
                result = data;
            }
        }
        return result;
    }

    [Serializable]
    public class DecreaseData
    {
        [SerializeField, Header("このデータを使うほこりの数の下限")]
        private int minBuddyCount;
        [SerializeField, Header("毎回自動で減る量")]
        private int decreasePerSecond;
        [SerializeField, Header("スワイプ1回で減る量の初期値")]
        private int initialDecreaseValue;
        [SerializeField, Header("レベルアップで増やす値")]
        private int additionalValue;

        public int MinBuddyCount { get { return minBuddyCount; } }
        public int DecreasePerSecond { get { return decreasePerSecond; } }
        public int InitialDecreaseValue { get { return initialDecreaseValue; } }
        public int AdditionalValue { get { return additionalValue; } }
    }
}
