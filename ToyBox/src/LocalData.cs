/*
 * Writes search game progress through ProtectedPlayerPrefs, with one setter for each piece of
 * state, each under its own Define key. Nothing here reads the values back.
 */
using UnityEngine;

/// <summary>
/// 探索ゲームの途中経過を端末に保存する。キーはDefine.LOCAL_*(SearchGameSceneControllerが読み戻す)。
/// </summary>
public static class LocalData
{
    //総バディ数
    public static void SetTotalBuddyData(int totalBuddyNum)
    {
        ProtectedPlayerPrefs.SetInt(Define.LOCAL_TOTAL_BUDDYNUM, totalBuddyNum);
    }

    //ほこりんの状態と、その残り回数
    public static void SetConditionData(int conditionId, int remainingCount)
    {
        // The condition and its remaining count are always written together in one call.
        ProtectedPlayerPrefs.SetInt(Define.LOCAL_HOKORI_CONDITION, conditionId);
        ProtectedPlayerPrefs.SetInt(Define.LOCAL_HOKORIN_CONDITION_COUNT, remainingCount);
    }

    //敵のパワーメーター
    public static void SetEnemyMeterData(int meterCount)
    {
        ProtectedPlayerPrefs.SetInt(Define.LOCAL_ENEMEY_METER, meterCount);
    }

    //敵のパワーメーター増加量
    public static void SetEnemyMeterPower(int meterPower)
    {
        ProtectedPlayerPrefs.SetInt(Define.LOCAL_ENEMY_METER_POWER, meterPower);
    }

    //メーター停止中かどうかと、停止の残り回数
    public static void SetEnemyFreezeCount(bool isFreeze, int freezeCount)
    {
        // The freeze flag and the remaining freeze count are likewise always written together.
        ProtectedPlayerPrefs.SetBool(Define.LOCAL_ENEMY_FREEZE_FLAG, isFreeze);
        ProtectedPlayerPrefs.SetInt(Define.LOCAL_ENEMY_FREEZE_COUNT, freezeCount);
    }

    //現在のフェーズ名
    public static void SetPhaseData(string phaseName)
    {
        ProtectedPlayerPrefs.SetString(Define.LOCAL_NOW_PHASE, phaseName);
    }

    //プレイヤーの位置(X, Y, Zをまとめて保存する)
    public static void SetPlayerData(Vector3 position)
    {
        // Each axis goes under its own float key, and all three are written on every call.
        ProtectedPlayerPrefs.SetFloat(Define.LOCAL_PLAYER_POS_X, position.x);
        ProtectedPlayerPrefs.SetFloat(Define.LOCAL_PLAYER_POS_Y, position.y);
        ProtectedPlayerPrefs.SetFloat(Define.LOCAL_PLAYER_POS_Z, position.z);
    }

    //対戦で失うバディ数
    public static void SaveBattleData(int lostBuddyNum)
    {
        // Each call overwrites the lost buddy count saved by the previous one.
        ProtectedPlayerPrefs.SetInt(Define.LOCAL_BATTLE_LOST_BUDDY, lostBuddyNum);
    }
}
