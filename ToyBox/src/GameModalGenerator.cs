/*
 * Creates the game's modals, banners and capture effects from serialized prefabs. Each PopUp
 * method does four things: it instantiates a prefab through the inherited InstantiateModal or the
 * private InstantiateBanner, casts the result to the expected controller, copies its arguments
 * onto that controller, and calls Show, often passing a completion callback. Banners start
 * inactive on their own Canvas and render through frontCamera when one is assigned. The capture
 * effect picks one of three prefabs by the character's rarity and passes frontCamera to it.
 */
using System;
using ToyBox;
using UnityEngine;

/// <summary>
/// モーダルや演出を発生させるクラス
/// </summary>
public class GameModalGenerator : ModalGenerator
{
    /// <summary>
    /// The values match the integer rarity stored in character data. PopUpObtainCharaEvent compares
    /// against them by casting each case to int.
    /// </summary>
    private enum CharaRarity
    {
        Normal = 1,
        Rare = 2,
        SuperRare = 3
    }

    //入力を受ける為に必要な変数
    #region InputVariable
    [SerializeField]
    Camera frontCamera;
    //お休みモーダルが使うカメラ。これのカスタムレイヤーには部屋オブジェクトに使っているレイヤーが指定されており、UIより手前に部屋オブジェクトが表示されるようになる

    [SerializeField]
    SearchGameSceneController searchGameSceneController;
    //オブジェクト選択処理をゲームシーン管理クラスに伝える

    [Header("Modal")]
    [SerializeField]
    GameObject hideModal;
    [SerializeField]
    GameObject menuModal;
    [SerializeField]
    GameObject conditionModal;
    [SerializeField]
    GameObject selectRoomModal;
    [SerializeField]
    GameObject chanceModal;
    [SerializeField]
    GameObject battleReadyModal;
    [SerializeField]
    GameObject meterFreezeModal;
    [SerializeField]
    GameObject enemyStatusModal;

    [Header("Banner")]
    [SerializeField]
    GameObject encountBanner;
    [SerializeField]
    GameObject absorbBanner;
    [SerializeField]
    GameObject battleEventBanner;
    [SerializeField]
    GameObject conditionEventBanner;
    [SerializeField]
    GameObject hideModeBanner;
    [SerializeField]
    GameObject hideSuccessBanner;

    [Header("Other")]
    [SerializeField]
    private GameObject obtainEventNormal;
    [SerializeField]
    private GameObject obtainEventRare;
    [SerializeField]
    private GameObject obtainEventSuperRare;
    #endregion

    #region モーダル
    /// <summary>
    /// ドラムに隠れる為のモーダルを出現させる
    /// </summary>
    /// <param name="meterCount">敵の行動回数</param>
    /// <param name="onClickYesButton">yesを押して隠れるときの処理</param>
    public void PopUpHideModal(int meterCount, Action onClickYesButton)
    {
        // The prefab must carry a HideModal controller. Otherwise the as cast gives null and the
        // following calls throw NullReferenceException.
        HideModal hideModal = InstantiateModal(this.hideModal, string.Empty) as HideModal;
        // The meter count is shown as plain text, so 7 becomes "7".
        hideModal.SetTime(meterCount.ToString());
        hideModal.SetButtonCallBack(onClickYesButton);

        hideModal.Show();
    }

    /// <summary>
    /// お休みモーダルを出現させる
    /// </summary>
    /// <param name="buddyCount"></param>
    /// <param name="meterCount"></param>
    /// <param name="onCompleteCB"></param>
    public void PopUpHideModeBanner(int buddyCount, int meterCount, Action<bool, int> onCompleteCB = null)
    {
        // InstantiateBanner returns null when the prefab has no Canvas. The properties are set
        // before Show because HideModeBanner reads BuddyCount and EnemyMeterCount in its
        // OnBeforeOpen.
        HideModeBanner banner = InstantiateBanner(hideModeBanner) as HideModeBanner;
        banner.BuddyCount = buddyCount;
        banner.EnemyMeterCount = meterCount;
        banner.OnFinished = onCompleteCB;
        banner.Show();
    }

    /// <summary>
    /// メニューモーダルを表示させる
    /// </summary>
    public void PopUpMenuModal(RoomManager roomManager)
    {
        // The menu receives the scene controller, the inherited modalCamera and the room before it
        // is shown.
        var menuModal = InstantiateModal(this.menuModal, string.Empty) as MenuModal;
        //部屋の情報を入れるてから表示させる
        menuModal.OnInitialize(searchGameSceneController, modalCamera, roomManager);
        menuModal.Show();
    }

    /// <summary>
    /// 状態異常モーダルを表示する
    /// </summary>
    /// <param name="conditionId">状態異常ID</param>
    /// <param name="onFinished">モーダルが閉じた時の処理</param>
    public void PopUpConditionModal(int conditionId, Action onFinished = null)
    {
        // ConditionId must be set before Show, and onFinished goes to Show itself instead of being
        // stored on a property.
        var conditionModal = InstantiateModal(this.conditionModal, string.Empty) as ConditionModal;
        conditionModal.ConditionId = conditionId;
        conditionModal.Show(onFinished);
    }

    public void PopUpMeterFreezeModal(int stageid,Action onFinished=null)
    {
        // The stage id is written to a public field, and the close callback goes through Show.
        MeterFreezeModal stoptime=InstantiateModal(meterFreezeModal,string.Empty) as MeterFreezeModal;
        stoptime.stageId = stageid;
        stoptime.Show(onFinished);
    }

    /// <summary>
    /// 探す部屋を選択する為のモーダルを表示する
    /// </summary>
    public void PopUpSelectRoomModal()
    {
        // Initialize runs first. The scene controller and camera are then supplied, and Show comes
        // last.
        SearchModal selectRoomModal = InstantiateModal(this.selectRoomModal, string.Empty) as SearchModal;
        selectRoomModal.Initialize();
        //ゲームシーン管理クラスを渡す
        selectRoomModal.SetSearchGameSceneController(searchGameSceneController);
        //モーダルで使うカメラを渡す

        //UI周りが部屋オブジェクトより手前になっている為、これに対して別のレイヤーを使用しているカメラを渡して部屋オブジェクトを映すようにする
        selectRoomModal.SetCamera(modalCamera);
        selectRoomModal.Show();
    }

    /// <summary>
    /// チャンスタイム用のモーダルを表示
    /// デバフを無効化できる
    /// </summary>
    public void PopUpChanceModal(Action<bool> onFinished)
    {
        // Uses the inherited yes/no helper with a fixed title and body text. onFinished receives
        // the player's choice as a bool.
        PopUpCommonYesNoModal(chanceModal, "広告をみる？", "吸われたほこりを取り戻せるよ！", onFinished);
    }
    #endregion

    /// <summary>
    /// カウントがたまり切った時、イベントが起こる前に表示させるモーダル
    /// </summary>
    /// <param name="buddyPower">隠れる側のほこりの力</param>
    /// <param name="enemyName">動かす側の敵の名前</param>
    /// <param name="enemyPower">動かす側の敵の力</param>
    /// <param name="resultCB">モーダルが閉じた時に呼ばれるコールバック</param>
    public void PopUpBattleReadyModal(int buddyPower, string enemyName, int enemyPower, Action<bool> resultCB)
    {
        // All three values and the result callback are set before Show, so the modal has them when
        // it opens.
        BattleReadyModal modal = InstantiateModal(battleReadyModal, string.Empty) as BattleReadyModal;
        modal.BuddyPower = buddyPower;
        modal.EnemyName = enemyName;
        modal.EnemyPower = enemyPower;
        modal.SetCallBack(resultCB);
        modal.Show();
    }

    /// <summary>
    /// 面ボス戦前のモーダルを表示
    /// </summary>
    /// <param name="enemyName"></param>
    /// <param name="enemyPower"></param>
    /// <param name="stageId"></param>
    /// <param name="winCount"></param>
    public void PopUpEnemyStatusModal(string enemyName, int enemyPower, int stageId, int winCount)
    {
        // Configures the boss status modal with name, power, stage and win count, then shows it
        // with no callback.
        EnemyStatusModal modal = InstantiateModal(enemyStatusModal, string.Empty) as EnemyStatusModal;
        modal.EnemyName = enemyName;
        modal.EnemyPower = enemyPower;
        modal.StageID = stageId;
        modal.WinCount = winCount;
        modal.Show();
    }

    #region バナー
    /// <summary>
    /// 敵が近づいていることを知らせるバナーを出現させる
    /// </summary>
    /// <param name="onFinished">バナーが閉じたときに呼び出される</param>
    public void PopUpEncountBanner(Action onFinished)
    {
        // The encounter banner needs no data; onFinished is handed to Show.
        EnemyEncountBanner banner = InstantiateBanner(encountBanner) as EnemyEncountBanner;
        banner.Show(onFinished);
    }

    /// <summary>
    /// ほこりを失ったことを知らせるバナーを出現させる
    /// </summary>
    /// <param name="originBuddyCount">失う前のほこりの数</param>
    /// <param name="lostBuddyCount">失った後のほこりの数</param>
    /// <param name="currentStageId">吸われたほこりを表示する際に使われるステージ情報</param>
    /// <param name="onFinished">バナーが閉じたときに呼び出される</param>
    public void PopUpAbsorbBanner(int originBuddyCount, int lostBuddyCount, int currentStageId, Action onFinished)
    {
        // Both counts are passed through unchanged, so the banner works out the loss from the two
        // values itself.
        AbsorbBanner banner = InstantiateBanner(absorbBanner) as AbsorbBanner;
        banner.OriginBuddyCount = originBuddyCount;
        banner.LostBuddyCount = lostBuddyCount;
        banner.CurrentStage = currentStageId;
        banner.Show(onFinished);
    }

    /// <summary>
    /// イベント発生用のバナーを表示させる
    /// </summary>
    /// <param name="buddyCount">隠れてる側のほこりの数</param>
    /// <param name="enemyPower">動かす側の敵の力</param>
    /// <param name="isWin">ほこり側の勝敗</param>
    /// <param name="currentStageId">確率テーブルを参照する方向に使われるステージ情報</param>
    /// <param name="onBattleFinished">勝敗がきまったときに呼ばれるコールバック</param>
    public void PopUpBossBattleBanner(int buddyCount, int enemyPower, bool isWin, int currentStageId, Action onBattleFinished)
    {
        // buddyCount is stored in the banner's BuddyPower property. The outcome is decided by the
        // caller through isWin, not by the banner.
        BossBattleBanner banner = InstantiateBanner(battleEventBanner) as BossBattleBanner;
        banner.BuddyPower = buddyCount;
        banner.EnemyPower = enemyPower;
        banner.IsBuddyWin = isWin;
        banner.CurrentStage = currentStageId;
        banner.Show(onBattleFinished);
    }

    /// <summary>
    /// 状態異常の発生を知らせるバナーを表示させる
    /// </summary>
    /// <param name="currentStageId">状態異常情報を見る為のステージ情報</param>
    /// <param name="currentFurnitureId">状態異常情報を見る為のオブジェクト情報</param>
    /// <param name="onPopUpModal">バナーが閉じてから、モーダルを表示させる方法を渡す</param>
    /// <param name="onTransitionFinished">状態異常の演出が終わったときに呼ばれるコールバック</param>
    public void PopUpConditionEventBanner(int currentStageId, int currentFurnitureId,
        Action<Action> onPopUpModal,
        Action onTransitionFinished)
    {
        // The banner keeps onPopUpModal so that it can open a follow-up modal itself.
        // onTransitionFinished goes to Show.
        ConditionEventBanner banner = InstantiateBanner(conditionEventBanner) as ConditionEventBanner;
        banner.CurrentStage = currentStageId;
        banner.CurrentFurniture = currentFurnitureId;
        banner.PopUpModal = onPopUpModal;
        banner.Show(onTransitionFinished);
    }

    /// <summary>
    /// 捕捉演出を表示させる
    /// </summary>
    /// <param name="charaInfo"></param>
    /// <param name="onFinished"></param>
    public void PopUpObtainCharaEvent(RewardCharacterInfo charaInfo, Action onFinished)
    {
        GameObject pop;

        // Only the last two decimal digits of the Id select the charaDatas entry, so Id 1203 reads
        // index 3. A rarity outside 1 to 3 logs an error and returns without showing anything, and
        // onFinished is then never called.
        switch (CharacterData.Instance.charaDatas[charaInfo.Id % 100].rarity)
        {
            case (int)CharaRarity.Normal:
                pop = obtainEventNormal;
                break;
            case (int)CharaRarity.Rare:
                pop = obtainEventRare;
                break;
            case (int)CharaRarity.SuperRare:
                pop = obtainEventSuperRare;
                break;
            default:
                pop = null;
                AppDebug.LogError("レア度が当てはまりませんでした");
                return;
        }

        // Instantiated directly rather than through InstantiateBanner, so no Canvas setup happens
        // here. The effect receives frontCamera instead.
        ObtainCharaEventController popController = GameObject.Instantiate(pop).GetComponent<ObtainCharaEventController>();
        popController.ShowObtainEvent(charaInfo, onFinished, frontCamera);
    }

    /// <summary>
    /// 制圧成功を知らせるバナーを出現させる
    /// </summary>
    /// <param name="onFinished"></param>
    public void PopUpHideSuccessBanner(Action onFinished = null)
    {
        HideGoodBanner banner = InstantiateBanner(hideSuccessBanner) as HideGoodBanner;
        banner.Show(onFinished);
    }
    #endregion

    /// <summary>
    /// バナーを生成する
    /// </summary>
    /// <param name="bannerPrefab">生成するバナーのプレハブ</param>
    /// <returns>バナーのコントローラー</returns>
    private BannerController InstantiateBanner(GameObject bannerPrefab)
    {
        // Looks for the Canvas on the root of the new instance only.
        Canvas banner = UnityEngine.Object.Instantiate(bannerPrefab).GetComponent<Canvas>();
        if (banner == null)
        {
            Debug.LogError("[ToyBox]プレハブにCanvasを設定してください");
            return null;
        }

        // Each banner starts inactive; callers configure it and then call Show.
        banner.gameObject.SetActive(false);

        // With frontCamera assigned, the canvas renders in ScreenSpaceCamera mode through that
        // camera. Without it, the canvas falls back to an overlay drawn over the whole screen.
        if (frontCamera != null)
        {
            banner.renderMode = RenderMode.ScreenSpaceCamera;
            banner.worldCamera = frontCamera;
        }
        else
        {
            banner.renderMode = RenderMode.ScreenSpaceOverlay;
        }

        // GetComponentInChildren also checks the root object, so the controller may sit on the
        // Canvas itself or on any child.
        return banner.GetComponentInChildren<BannerController>();
    }
}
