/*
 * Serializable records for room progress. EnemyInfo holds a boss's power and reward,
 * KeyCharacterInfo tracks whether a character is owned, and RoomModel combines a win count with
 * lists of both. RoomModel finds the current boss by using the win count as an index into its
 * enemy list, clamped to the list's range.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using DG.Tweening;

[Serializable]
public class EnemyInfo
{
    /// <summary>
    /// Private serialized fields with getter-only properties, so values change only through the
    /// constructor or serialization.
    /// </summary>
    [SerializeField]
    private int power; //ボスのパワー

    [SerializeField]
    private bool isGetReward; //ボスの報酬を取得したか

    [SerializeField]
    private int rewardCharaId; //ボスの報酬となるキャラのID

    public int EnemyPower { get { return power; } }
    public bool IsGetReward { get { return isGetReward; } }
    public int RewardCharaId { get { return rewardCharaId; } }

    public EnemyInfo(int power, bool isGetReward, int rewardCharaId)
    {
        this.power = power;
        this.isGetReward = isGetReward;
        this.rewardCharaId = rewardCharaId;
    }
}

/// <summary>
/// キャラが探せるかを判定する時に見るデータ
/// </summary>
[Serializable]
public class KeyCharacterInfo
{
    /// <summary>
    /// キャラのID
    /// </summary>
    [SerializeField]
    private int charaId;
    /// <summary>
    /// 所持しているかどうかを判定するフラグ
    /// </summary>
    [SerializeField]
    private bool isPossession;
    /// <summary>
    /// ポップアップ識別子
    /// </summary>
    [SerializeField]
    private int notificationKey;

    public int CharaId { get { return charaId; } }
    public bool IsPossession { get { return isPossession; } }
    public int NotificationKey { get { return notificationKey; } }

    /// <summary>
    /// キャラクターを入手した時に呼ばれるコールバック
    /// </summary>
    public void OnGetChara()
    {
        // Ownership can only be switched on; no member resets it.
        isPossession = true;
    }

    /// <summary>
    /// KeyCharacterInfoの初期化
    /// </summary>
    /// <param name="charaId">キャラのID</param>
    /// <param name="isPossession">キャラを所持しているかどうか</param>
    /// <param name="notificationKey">ポップアップ識別子</param>
    public KeyCharacterInfo(int charaId, bool isPossession, int notificationKey)
    {
        this.charaId = charaId;
        this.isPossession = isPossession;
        this.notificationKey = notificationKey;
    }
}

/// <summary>
/// 部屋の情報を記録するクラス
/// </summary>
[Serializable]
public class RoomModel
{
    /// <summary>
    /// Despite the name, this value is the room's win count, and it also serves as the index of the
    /// current boss.
    /// </summary>
    [SerializeField]
    //現在の勝利回数
    private int currentEnemyData;

    /// <summary>
    /// Kept in boss order, with each entry matching the win count at which that boss is faced.
    /// </summary>
    [SerializeField]
    //敵の情報
    private List<EnemyInfo> enemyInfoList;

    /// <summary>
    /// ボスが返すキャラ情報
    /// </summary>
    [SerializeField]
    private List<KeyCharacterInfo> keyCharaInfoList;

    //部屋の勝利回数
    public int CurrentEnemyData { get { return currentEnemyData; } }

    /// <summary>
    /// 必要なキャラ情報
    /// </summary>
    public List<KeyCharacterInfo> KeyCharacterInfoList
    {
        get
        {
            return keyCharaInfoList;
        }
    }

    public RoomModel(int currentEnemyData, List<EnemyInfo> enemyInfos, List<KeyCharacterInfo> keyCharacterInfos)
    {
        // Adds to the default of 0, so this is the same as assigning the starting count.
        AddVictoryCount(currentEnemyData);
        // The caller's list objects are stored, not copied, so AddEnemyInfo and AddKeyCharaInfo
        // also change the caller's lists.
        enemyInfoList = enemyInfos;
        keyCharaInfoList = keyCharacterInfos;
    }


    /// <summary>
    /// ボスマップ各部屋のボス情報を登録する。
    /// 書き込むだけな為ゲッターはなし。
    /// </summary>
    /// <param name="enemyInfo"></param>
    public void AddEnemyInfo(EnemyInfo enemyInfo)
    {
        // Appends to the end, which becomes the boss for the highest win counts.
        enemyInfoList.Add(enemyInfo);
    }

    /// <summary>
    /// キャラ捕捉を管理する部屋情報に捕捉リストを登録する。書き込むだけな為ゲッターはなし。
    /// </summary>
    /// <param name="keyCharacterInfo"></param>
    public void AddKeyCharaInfo(KeyCharacterInfo keyCharacterInfo)
    {
        keyCharaInfoList.Add(keyCharacterInfo);
    }

    /// <summary>
    /// 挑戦に成功したら（ボス攻略に成功したら）カウントを増やす
    /// </summary>
    /// <param name="count">増やすカウント数</param>
    public void AddVictoryCount(int count = 1)
    {
        // There is no upper limit here; RoomManager caps only its own copy.
        currentEnemyData += count;
    }

    /// <summary>
    /// 現在の部屋のボス情報を返す（ボス撃破に成功したら報酬キャラが捕捉されているか調べるため）
    /// </summary>
    /// <returns></returns>
    public EnemyInfo GetCurrentEnemyInfo()
    {
        int index = enemyInfoList.Count - 1;
        // With three bosses, a win count of 5 gives index 2, the last boss. A win count of 0 gives
        // the first boss.
        return enemyInfoList[Mathf.Clamp(currentEnemyData, 0, index)];
    }
}
