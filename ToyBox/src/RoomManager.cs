/*
 * Links a room's scene objects to its RoomModel data. Initialize indexes every child
 * FurnitureController by FurnitureId. SetModelData then stores the model, copies its win count and
 * hands each piece of furniture its matching FurnitureModel, so Initialize must run first.
 * Selection and boss-tap callbacks are passed on to the furniture and enemy controllers. Victories
 * are counted both in the model and in a local count capped at Define.MAX_VICTORY_COUNT, and boss
 * power and reward come from the model's current enemy entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 入力を受け取るオブジェクトと取得したデータの管理を行うクラス
/// </summary>
public class RoomManager : MonoBehaviour
{
    /// <summary>
    /// 部屋ID
    /// </summary>
    [SerializeField]
    [Header("部屋ID")]
    private int roomId;

    /// <summary>
    /// RoomModelはデータ保存用の中身しかないクラスなので
    /// RoomControllerが持つのではなく、Viewクラスの中で管理する。
    /// </summary>
    [SerializeField]
    [Header("起動時にマスター情報が登録される")]
    private RoomModel roomModel;

    //敵の入力を受け取るオブジェクト
    [SerializeField]
    private EnemyController enemyController;

    /// <summary>
    /// A capped copy of the model's win count; the model's own count keeps rising past the cap.
    /// </summary>
    private int currentVictoryCount;

    //家具類の入力を受け取るオブジェクト達を管理する辞書
    private readonly Dictionary<int, FurnitureController> furnitureDict = new Dictionary<int, FurnitureController>();

    /// <summary>
    /// このオブジェクトが持つ部屋IDのゲッターのみのプロパティ
    /// </summary>
    public int RoomId { get { return roomId; } }

    /// <summary>
    /// ボス戦のほこりの数のゲッターのみのプロパティ
    /// </summary>
    public int BossPower { get { return roomModel.GetCurrentEnemyInfo().EnemyPower; } }

    /// <summary>
    /// 処理対象の家具の数のゲッターのみのプロパティ
    /// </summary>
    public int FurnitureCount { get { return furnitureDict.Count; } }

    /// <summary>
    /// 現在の勝利回数のゲッターのみのプロパティ
    /// </summary>
    public int CurrentVictoryCount { get { return currentVictoryCount; } }

    /// <summary>
    /// 必要なキャラ情報のゲッターのみのプロパティ
    /// </summary>
    public List<KeyCharacterInfo> KeyCharaInfo { get { return roomModel.KeyCharacterInfoList; } }
    /// <summary>
    /// 初期化処理
    /// </summary>
    public void Initialize()
    {
        //連想配列を作る
        foreach (var furniture in GetComponentsInChildren<FurnitureController>())
        {
            // Dictionary.Add throws ArgumentException on a duplicate FurnitureId, so every id in
            // the room must be unique and Initialize must run only once.
            furnitureDict.Add(furniture.FurnitureId, furniture);
        }
    }

    /// <summary>
    /// 外部からデータを代入する為のメソッド
    /// </summary>
    /// <param name="roomModel">部屋のデータ</param>
    /// <param name="furnitureModelDict">家具のデータ</param>
    public void SetModelData(RoomModel roomModel, Dictionary<int, FurnitureModel> furnitureModelDict)
    {
        this.roomModel = roomModel;
        // The local count starts uncapped here; only AddVictoryCount applies the cap.
        currentVictoryCount = roomModel.CurrentEnemyData;
        //家具類が持つデータを任意のデータによって初期化する
        foreach (var furniture in furnitureDict.Values)
        {
            //同じ家具IDなら，そのIDの家具に対応したプレイヤー用のデータを渡す
            if (furnitureModelDict.ContainsKey(furniture.FurnitureId))
            {
                // Furniture with no entry in the dictionary keeps its current state.
                furniture.Initialize(furnitureModelDict[furniture.FurnitureId]);
            }
        }
    }

    /// <summary>
    /// 家具を選択をしてどのデータセル表示させるかを決めるメソッド
    /// </summary>
    /// <param name="onFurnitureSelected">SearchGameSceneControllerに実装されているメソッドです</param>
    public void SetCallBack(Action<FurnitureController> onFurnitureSelected)
    {
        foreach (var furniture in furnitureDict.Values)
        {
            // All furniture shares the same selection handler, and the selected controller is
            // passed to it.
            furniture.SetCallBack(onFurnitureSelected);
        }
    }

    /// <summary>
    /// ボスをタップした後，何をするかを決めるコールバックを登録するメソッド
    /// </summary>
    /// <param name="action">SearchGameSceneControllerに実装されているメソッドです</param>
    public void SetBossButtonAction(Action action)
    {
        // The room only forwards this; the enemy controller decides when the action runs.
        enemyController.SetButtonAction(action);
    }

    /// <summary>
    /// 家具類が持つデータに捕捉情報を追加する
    /// </summary>
    /// <param name="furnitureId"></param>
    /// <param name="charaInfo"></param>
    public void AddCharacterInfo(int furnitureId, FurnitureModel.CharacterInfo charaInfo)
    {
        if (furnitureDict.ContainsKey(furnitureId))
        {
            // An unknown furniture id is ignored silently.
            furnitureDict[furnitureId].AddCharacterInfo(charaInfo);
        }
    }

    /// <summary>
    /// 勝利した家具をカウントする
    /// </summary>
    public void AddVictoryCount()
    {
        roomModel.AddVictoryCount(1);
        currentVictoryCount++;

        // For example, with a cap of 5 and a count of 5, the local count goes to 6 and back to 5,
        // while the model moves on to 6.
        if (currentVictoryCount > Define.MAX_VICTORY_COUNT)
        {
            currentVictoryCount = Define.MAX_VICTORY_COUNT;
        }
    }

    /// <summary>
    /// 配置されている家具部屋全てにナビゲーターを表示させる
    /// </summary>
    public void SetFurnitureNavigation()
    {
        // Assumes the furniture ids run from 1 to FurnitureCount with no gaps; a missing key
        // throws KeyNotFoundException.
        for (int i = 1; i <= FurnitureCount; ++i)
        {
            furnitureDict[i].SetNavigationParticle();
        }
    }

    /// <summary>
    /// Uses the same 1-based id walk as SetFurnitureNavigation and needs the same contiguous ids.
    /// </summary>
    public void DeleteFurnitureNavigation()
    {
        for (int i = 1; i <= FurnitureCount; ++i)
        {
            furnitureDict[i].DeleteNavigationParticle();
        }
    }

    /// <summary>
    /// この部屋のボスの報酬キャラを手に入れたかを判定するメソッド
    /// </summary>
    /// <returns>ボスの情報が見つからなかったときや報酬がないときはnullを返却する</returns>
    public RewardCharacterInfo GetCharaOnBossBonus()
    {
        // The boss is picked by the model's win count, so this reflects the most recently recorded
        // victory.
        var enemyInfo = roomModel.GetCurrentEnemyInfo();
        if (enemyInfo == null)
        {
            AppDebug.LogError("ボス情報が見つかりません");
            return null;
        }

        // Each call builds a new RewardCharacterInfo, which rolls a random size in its
        // constructor, so repeated calls give different sizes.
        return enemyInfo.IsGetReward ? new RewardCharacterInfo(enemyInfo.RewardCharaId) : null;
    }
}
