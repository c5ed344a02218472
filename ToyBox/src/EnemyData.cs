/*
 * Holds each stage's boss, its name and the picture shown while the meter is frozen, as a data
 * asset reached through ScriptableObjectBase Instance and looked up by stage ID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ステージごとのボス(おそうじロボ)のマスターデータ
/// </summary>
[CreateAssetMenu(menuName = "ScriptableObject/Create EnemyData", fileName = "EnemyData")]
public class EnemyData : ScriptableObjectBase<EnemyData>
{
    [SerializeField, Header("ボス一覧")]
    private List<EnemyInfo> enemyInfos;

    /// <summary>
    /// ステージのボス。無ければnull。
    /// </summary>
    public EnemyInfo GetEnemyInfoFromStageId(int stageId)
    {
        // Returns the first entry for the stage, so a second boss with the same stage ID is never
        // returned.
        return enemyInfos.Find(a => a.StageId == stageId);
    }

    [Serializable]
    public class EnemyInfo
    {
        [SerializeField, Header("出現するステージのID")]
        private int stageId;
        [SerializeField, Header("ボスの名前")]
        private string enemyName;
        [SerializeField, Header("メーター停止時に表示する画像")]
        private Sprite freezeLabelSprite;

        public int StageId { get { return stageId; } }
        public string EnemyName { get { return enemyName; } }
        public Sprite FreezeLabelSprite { get { return freezeLabelSprite; } }
    }
}
