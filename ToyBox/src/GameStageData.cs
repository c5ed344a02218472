/*
 * Holds the stage list as a data asset. It finds a stage by ID, reports how many stages there are,
 * and builds a stage's room from a prefab stored under Resources.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ステージのマスターデータ
/// </summary>
[CreateAssetMenu(menuName = "ScriptableObject/Create GameStageData", fileName = "GameStageData")]
public class GameStageData : ScriptableObjectBase<GameStageData>
{
    /// <summary>
    /// StageMaxNum counts the entries, so it equals the last ID only while the IDs run 1, 2, 3 and
    /// so on without gaps.
    /// </summary>
    [SerializeField, Header("ステージ一覧(IDは1から)")]
    private List<GameStageInfo> stageInfos;

    /// <summary>
    /// ステージ数(最後のステージのID)
    /// </summary>
    public int StageMaxNum { get { return stageInfos.Count; } }

    /// <summary>
    /// IDが一致するステージ。無ければnull。
    /// </summary>
    public GameStageInfo GetStageInfo(int stageId)
    {
        return stageInfos.Find(a => a.StageId == stageId);
    }

    [Serializable]
    public class GameStageInfo
    {
        [SerializeField, Header("ステージID(1 - 4)")]
        private int stageId;
        [SerializeField, Header("ステージ名")]
        private string stageName;
        [SerializeField, Header("部屋プレハブのResourcesパス")]
        private string stagePrefabPath;

        public int StageId { get { return stageId; } }
        public string StageName { get { return stageName; } }

        /// <summary>
        /// 部屋のプレハブを生成する
        /// </summary>
        public GameObject GenerateStage()
        {
            // Each call loads the prefab and makes a new copy. The path must name a GameObject
            // under a Resources folder; otherwise Load gives null and Instantiate throws.
            return UnityEngine.Object.Instantiate(Resources.Load<GameObject>(stagePrefabPath));
        }
    }
}
