/*
 * Runs one search-game scene as a chain of phase objects: start-up, search, hide and battle, each
 * a nested class that reads and changes the enclosing controller's fields. PhaseTransition is the
 * only switch between phases. It calls the old phase's OnPhaseExit, then the new phase's
 * OnPhaseEnter, and records the phase name so the next scene load can resume it. Turn results are
 * written ahead of their animations through LocalData and ProtectedPlayerPrefs, and LoadLocalData
 * reads them back to rebuild the buddy total, enemy meter, freeze state, condition and player
 * position. Buddy totals, room progress and characters are sent to the server through Api calls
 * whose callbacks continue each flow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

/// <summary>
/// Scene controller whose serialized fields are shared by every nested phase through the
/// gameController reference the phases hold.
/// </summary>
public class SearchGameSceneController : SceneController
{
    /// <summary>
    /// Battle against the room boss. lostBuddyPower is the number of buddies taken away for the
    /// fight; zero means the player chose to fight after a successful hide.
    /// </summary>
    class BattlePhase : GamePhase
    {
        public enum BattleResult { Win, Draw, Lose }

        BattleResult battleResult;
        /// <summary>
        /// Subtracted before the boss comparison, added back on a win, and offered back through a
        /// rewarded ad on a loss or draw.
        /// </summary>
        int lostBuddyPower;
        
        /// <summary>
        /// Persists the lost amount as soon as the phase is built, so a scene reload during the
        /// battle can rebuild it through ResumeBattlePhase.
        /// </summary>
        public BattlePhase(SearchGameSceneController gameController, int lostBuddyPower) : base(gameController) { this.lostBuddyPower = lostBuddyPower; LocalData.SaveBattleData(lostBuddyPower); }

        public override string PhaseName { get { return BATTLE_PHASE; } }

        public override void OnPhaseEnter()
        {
            ToyBox.AudioManager.Instance.StopBgm();
            gameController.ResetFreezeMode();

            // With nothing lost there is nothing to absorb, so both banners are skipped and the
            // fight starts at once.
            if (lostBuddyPower <= 0)
            {
                OnBattleReady();
                return;
            }

            // バナー演出
            gameController.modalGenerator.PopUpEncountBanner(() =>
            {
                gameController.modalGenerator.PopUpAbsorbBanner(gameController.TotalBuddyCount, lostBuddyPower, gameController.currentStageInfo.StageId, OnBattleReady);
                ToyBox.AudioManager.Instance.QuickPlaySe("shock");
            });
        }

        public override void OnPhaseExit()
        {
            // Leaving the battle, whatever the outcome, empties the gauge and resets the condition
            // to 1, and saves that condition so a reload does not restore the pre-battle one.
            gameController.enemyMeterInfo.enemyMeter.GaugeReset();
            gameController.conditionManager.ConditionTransition(1);
            LocalData.SetConditionData(gameController.conditionManager.CurrentConditionId, gameController.conditionManager.RemainingCount);

            gameController.PlayBgm();
        }

        void OnBattleReady()
        {
            // The loss is applied first and the reduced total is compared with the boss. Example:
            // total 50, lost 10, boss 40 gives 40 == 40, a Draw; with boss 35 it is a Win.
            gameController.TotalBuddyCount -= lostBuddyPower;
            battleResult = gameController.TotalBuddyCount > gameController.roomManager.BossPower ? BattleResult.Win : gameController.TotalBuddyCount == gameController.roomManager.BossPower ? BattleResult.Draw : BattleResult.Lose;

            // 戦闘開始演出
            gameController.modalGenerator.PopUpBossBattleBanner(
                gameController.TotalBuddyCount, gameController.roomManager.BossPower, battleResult == BattleResult.Win, gameController.currentStageInfo.StageId,
                () =>
                {
                    switch (battleResult)
                    {
                        // uiCurtain blocks input while the freeze modal is open; it is lowered
                        // again later in the reward or finish-animation callbacks.
                        case BattleResult.Win:
                            gameController.uiCurtain.SetActive(true);
                            gameController.modalGenerator.PopUpMeterFreezeModal(gameController.roomManager.RoomId, () => { OnBattleWin(); });
                            break;
                        // A draw gets the same handling as a loss, including the ad offer.
                        case BattleResult.Draw:
                            OnBattleDraw();
                            break;
                        case BattleResult.Lose:
                            OnBattleLose();
                            break;
                        default:
                            break;
                    }
                });
        }

        void OnBattleWin()
        {
            // A win refunds the buddies taken for the fight, so a win costs nothing.
            gameController.TotalBuddyCount += lostBuddyPower;
            RewardCharacterInfo rewardCharacter = gameController.roomManager.GetCharaOnBossBonus();
            if (rewardCharacter != null)
            {
                gameController.ExecGetCharacter(rewardCharacter, (isFirst, isKey) =>
                    {
                        if (isKey) OnGetKeyChara(rewardCharacter);
                        else if (isFirst) OnGetFirstChara(rewardCharacter);
                        else OnGetPossessionChara(rewardCharacter);
                    });
            }
            else AddVictoryCount();

            // メーター停止
            gameController.isMeterFreeze = true;
            // A win freezes the enemy meter for MAX_FREEZE_COUNT searches. The flag and count are
            // saved so StartUpPhase and LoadLocalData can show the frozen meter again.
            gameController.enemyMeterInfo.enemyMeter.CurrentFreezeConut = EnemyMeter.MAX_FREEZE_COUNT;
            gameController.SetFreezeMode(gameController.enemyMeterInfo.enemyMeter.CurrentFreezeConut);
            LocalData.SetEnemyFreezeCount(gameController.isMeterFreeze, gameController.enemyMeterInfo.enemyMeter.CurrentFreezeConut);
        }

        void OnBattleDraw()
        {
            OnBattleLose();
        }

        void OnBattleLose()
        {
            // A loss or draw ends any freeze and saves the cleared flag under the same key that
            // StartUpPhase reads.
            gameController.isMeterFreeze = false;
            gameController.enemyMeterInfo.meterFreeezText.SetActive(false);
            ProtectedPlayerPrefs.SetBool("localFreezeFlag", gameController.isMeterFreeze);

            // With nothing lost there is nothing to win back, so the ad offer is skipped.
            if (lostBuddyPower <= 0)
            {
                UpdateBuddyCount();
                return;
            }

            // ワンチャン広告
            gameController.adsCurtain.SetActive(true);
            // adsCurtain stays up until the player declines or the ad returns a result.
            RecoverWithAds();
        }
        void RecoverWithAds()
        {
            // Asks whether to watch an ad to recover the loss. Declining keeps the reduced total.
            // A finished ad restores lostBuddyPower. A failed or skipped ad shows a message whose
            // close callback calls this method again, so the offer repeats until the player
            // finishes an ad or declines.
            gameController.modalGenerator.PopUpChanceModal((isAnswer) =>
            {
                if (!isAnswer)
                {
                    UpdateBuddyCount();
                    gameController.adsCurtain.SetActive(false);
                    return;
                }
                UnityAdsController.ShowRewardedAd((ShowResult result) =>
                {
                    gameController.adsCurtain.SetActive(false);
                    switch (result)
                    {
                        case ShowResult.Finished:
                            // The TotalBuddyCount setter clamps to 0..MAX_BUDDY_COUNT, so the
                            // refund cannot push the total past the cap.
                            gameController.TotalBuddyCount += lostBuddyPower;
                            UpdateBuddyCount();
                            break;
                        case ShowResult.Failed:
                            gameController.modalGenerator.PopUpCommonMessageModal("広告エラー", "広告エラーが発生しました。\n再試行してください。", RecoverWithAds);
                            break;
                        case ShowResult.Skipped:
                            gameController.modalGenerator.PopUpCommonMessageModal("広告エラー", "広告が中断されました。\n広告は最後までご視聴いただく必要があります。", RecoverWithAds);
                            break;
                    }
                });
            });
        }
        
        void OnGetFirstChara(RewardCharacterInfo charaInfo)
        {
            gameController.uiCurtain.SetActive(true);
            gameController.rewardEffectViewer.PopUpShadowCharaIcon(Vector3.zero, charaInfo.Id, () =>
            {
                gameController.uiCurtain.SetActive(false);
                gameController.modalGenerator.PopUpObtainCharaEvent(charaInfo, AddVictoryCount);
            });
        }
        /// <summary>
        /// The first key character shows its tutorial once, sets the done flag, then continues
        /// exactly as for any first-time character.
        /// </summary>
        void OnGetKeyChara(RewardCharacterInfo charaInfo)
        {
            if (Singleton<UserData>.Instance.userTutorialInfo.DoneFirstGetKeyChara)
                OnGetFirstChara(charaInfo);
            else
            {
                gameController.tutorialModalGenerator.PopUpTutorialModal(TutorialData.TutorialPhase.FirstGetKeyChara, () =>
                {
                    Singleton<UserData>.Instance.userTutorialInfo.DoneFirstGetKeyChara = true;
                    OnGetFirstChara(charaInfo);
                });
            }

        }
        void OnGetPossessionChara(RewardCharacterInfo charaInfo)
        {
            gameController.rewardEffectViewer.PopUpDefaultCharaIcon(Vector3.zero, charaInfo.Id, AddVictoryCount);
        }

        /// <summary>
        /// Increments the room's victory count and sends it to the server; every win ends here, and
        /// the server response leads on to UpdateBuddyCount.
        /// </summary>
        void AddVictoryCount()
        {
            gameController.roomManager.AddVictoryCount();
            Api.CallAddVictoryCountApi(gameController.currentStageInfo.StageId, gameController.roomManager.CurrentVictoryCount, UpdateBuddyCount);
        }
        
        /// <summary>
        /// Common end of every battle path. It saves the total locally, folds it into the
        /// server-side count, plays the finish animation behind uiCurtain and only then returns to
        /// StartUpPhase.
        /// </summary>
        void UpdateBuddyCount()
        {
            LocalData.SetTotalBuddyData(gameController.TotalBuddyCount);

            gameController.ExecUpdateBuddyCount(
                () =>
                {
                    gameController.searchFinishAnimation.gameObject.SetActive(true);
                    gameController.uiCurtain.SetActive(true);
                    gameController.searchFinishAnimation.Play(() =>
                    {
                        gameController.searchFinishAnimation.gameObject.SetActive(false);
                        gameController.uiCurtain.SetActive(false);

                        gameController.PhaseTransition(new StartUpPhase(gameController));
                    });
                });
        }
    }
	/// <summary>
	/// Idle state between searches. It saves a clean baseline, empties the gauge, sets the
	/// condition to 1 and hides search-only UI until the player starts a new search.
	/// </summary>
	class StartUpPhase : GamePhase
    {
        public StartUpPhase(SearchGameSceneController gameController) : base(gameController) { }

        public override string PhaseName { get { return START_UP_PHASE; } }

        public override void OnPhaseEnter()
        {
            // 初期化
            gameController.conditionManager.ConditionTransition(1);
            // The gauge is reset before it is saved, so a reload from start-up always sees an
            // empty meter.
            gameController.enemyMeterInfo.enemyMeter.GaugeReset();
            // ローカルデータを保存
            LocalData.SetTotalBuddyData(gameController.TotalBuddyCount);
            LocalData.SetEnemyMeterData(gameController.enemyMeterInfo.enemyMeter.CurrentGaugeCount);
            LocalData.SetConditionData(gameController.conditionManager.CurrentConditionId, gameController.conditionManager.RemainingCount);
            LocalData.SetPlayerData(gameController.rewardEffectViewer.GetPlayerPosition());

            gameController.idlePanel.SetActive(true);
            gameController.roomManager.DeleteFurnitureNavigation();

            // A freeze won in a previous battle outlives the return to start-up; its flag and
            // remaining count come back from prefs here.
            gameController.isMeterFreeze = ProtectedPlayerPrefs.GetBool("localFreezeFlag", false);
            if (gameController.isMeterFreeze)
            {
                gameController.enemyMeterInfo.bossIconManager.ChangeBossImage(gameController.roomManager.RoomId);
                gameController.enemyMeterInfo.meterFreeezText.SetActive(true);
                gameController.enemyMeterInfo.enemyMeter.CurrentFreezeConut = ProtectedPlayerPrefs.GetInt("localFreezeCount", 0);
                gameController.SetFreezeMode(gameController.enemyMeterInfo.enemyMeter.CurrentFreezeConut);
            }
            gameController.buttons.SetStageButtonActive(true);
            gameController.buttons.hideButton.gameObject.SetActive(false);
            gameController.enemyMeterInfo.enemyMeter.gameObject.SetActive(false);
            gameController.rewardEffectViewer.PlayerIcon.enabled = false;
        }

        /// <summary>
        /// Starting a search restores the search UI that OnPhaseEnter hid and turns furniture
        /// navigation back on; the start animation runs behind uiCurtain while SearchPhase is
        /// already active.
        /// </summary>
        public override void OnPhaseExit()
        {
            gameController.buttons.SetStageButtonActive(false);
            gameController.idlePanel.SetActive(false);
            gameController.roomManager.SetFurnitureNavigation();
            gameController.enemyMeterInfo.enemyMeter.gameObject.SetActive(true);
            gameController.buttons.hideButton.gameObject.SetActive(true);
            gameController.rewardEffectViewer.PlayerIcon.enabled = true;

            gameController.searchStartAnimation.gameObject.SetActive(true);
            gameController.uiCurtain.SetActive(true);
            gameController.searchStartAnimation.Play(() =>
            {
                gameController.searchStartAnimation.gameObject.SetActive(false);
                gameController.uiCurtain.SetActive(false);
            });
        }
    }

    /// <summary>
    /// Base for all phases. PhaseName is the string persisted and matched in LoadLocalData, so each
    /// subclass must return one of the phase constants.
    /// </summary>
    abstract class GamePhase
    {
        protected SearchGameSceneController gameController;
        public abstract string PhaseName { get; }

        public GamePhase(SearchGameSceneController gameController) { this.gameController = gameController; }
        public abstract void OnPhaseEnter();
        public virtual void OnPhaseExit() { }
    }

    [System.Serializable]
    class GameButton
    {
        public ToyBox.UIButton hideButton;
        public ToyBox.UIButton menuButoon;

        public ToyBox.UIButton stageSelectButton;
        public ToyBox.UIButton stageSelectTextButton;

        public ToyBox.UIButton collectionButton;

        public ToyBox.UIButton questButton;
        public ToyBox.UIButton questTextButton;

        /// <summary>
        /// The stage-select and collection buttons are always shown in opposite states: stage
        /// select in start-up, collection during a search.
        /// </summary>
        public void SetStageButtonActive(bool isActive)
        {
            stageSelectButton.gameObject.SetActive(isActive);
            collectionButton.gameObject.SetActive(!isActive);
        }
    }

    [System.Serializable]
    class EnemyMeterInfo
    {
        public EnemyMeter enemyMeter;
        public SpriteAtlasViewer meterFreezeLabel;
        public GameObject meterFreeezText;
        public BossIconManager bossIconManager;
        public SpriteAtlasViewer meterIconSprite;
        public AnimationCallBackSender resurrectionAlart;
	}
    /// <summary>
    /// Hide mini-game, entered when the meter fills or from the hide button. Success offers an
    /// optional battle; failure forces a battle with a loss.
    /// </summary>
    class HidePhase : GamePhase
    {
        public HidePhase(SearchGameSceneController gameController) : base(gameController) { }

        public override string PhaseName { get { return HIDE_PHASE; } }

        public override void OnPhaseEnter()
        {
            ToyBox.AudioManager.Instance.StopBgm();
            ToyBox.AudioManager.Instance.RegisterBgm("hide");
            ToyBox.AudioManager.Instance.PlayBgm();

            gameController.hideStartAnimation.gameObject.SetActive(true);
            gameController.hideStartAnimation.Play(() =>
            {
                // The banner runs the hide game from the current total and gauge and reports
                // success plus a buddy count through OnFinishedHide.
                gameController.modalGenerator.PopUpHideModeBanner(gameController.TotalBuddyCount, gameController.enemyMeterInfo.enemyMeter.CurrentGaugeCount, OnFinishedHide);
                gameController.hideStartAnimation.gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// The hide music is stopped on both outcomes; the next phase or PlayBgm starts new music.
        /// </summary>
        void OnFinishedHide(bool isSuccess, int remainingBuddy)
        {
            ToyBox.AudioManager.Instance.StopBgm();

            if (isSuccess)
                OnHideSucceeded();
            else
                OnHideFailed(remainingBuddy);
        }
        
        void OnHideSucceeded()
        {
            gameController.modalGenerator.PopUpHideSuccessBanner(() =>
            {
                int myBuddyNum = gameController.TotalBuddyCount;
                string enemyName = ScriptableObjectBase<EnemyData>.Instance.GetEnemyInfoFromStageId(gameController.currentStageInfo.StageId).EnemyName;
                int enemyBuddyNum = gameController.roomManager.BossPower;
                gameController.modalGenerator.PopUpBattleReadyModal(myBuddyNum, enemyName, enemyBuddyNum, (isTransitionBattle) => 
                {
                    // An optional fight is entered with zero lost buddies, so BattlePhase skips
                    // the absorb banner and the ad offer.
                    if (isTransitionBattle) gameController.PhaseTransition(new BattlePhase(gameController, 0));
                    else
                    {
                        gameController.PlayBgm();
                        ResumeSearchGame();
                    }
                });
            });
        }
        
        /// <summary>
        /// Syncs the buddy total to the server first, then empties the gauge and saves it so the
        /// meter starts over in the new SearchPhase.
        /// </summary>
        void ResumeSearchGame()
        {
            gameController.ExecUpdateBuddyCount(() =>
            {
                gameController.enemyMeterInfo.enemyMeter.GaugeReset();
                LocalData.SetEnemyMeterData(gameController.enemyMeterInfo.enemyMeter.CurrentGaugeCount);
                LocalData.SetEnemyFreezeCount(gameController.isMeterFreeze, gameController.enemyMeterInfo.enemyMeter.CurrentFreezeConut);
                gameController.PhaseTransition(new SearchPhase(gameController));
            });
        }

        /// <summary>
        /// The count reported by the hide banner is passed straight in as the battle's
        /// lostBuddyPower.
        /// </summary>
        void OnHideFailed(int remainingBuddy) { gameController.PhaseTransition(new BattlePhase(gameController, remainingBuddy)); }
    }

    /// <summary>
    /// Main search loop. Each furniture tap gives a reward, may change the condition and adds
    /// meterPower to the enemy gauge; a full gauge leads to HidePhase.
    /// </summary>
    class SearchPhase : GamePhase
    {
        public SearchPhase(SearchGameSceneController gameController) : base(gameController) {}

        public override string PhaseName { get { return SEARCH_PHASE; } }

        public override void OnPhaseEnter()
        {
            gameController.roomManager.SetCallBack(OnFurnitureSelected);
            // Covers a resume with a full saved gauge, where no furniture tap would trigger the
            // max check.
            if (gameController.enemyMeterInfo.enemyMeter.CurrentGaugeCount >= EnemyMeter.MAX_GAUGE_COUNT)
                OnMeterMax();
        }

        void OnMeterMax()
        {
            ToyBox.AudioManager.Instance.StopBgm(0.5f);
            gameController.enemyApproachAnimation.gameObject.SetActive(true);
            gameController.enemyApproachAnimation.Play(() =>
            {
                gameController.PhaseTransition(new HidePhase(gameController));
                gameController.enemyApproachAnimation.gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// inputGuard blocks further taps for the whole turn; OnMeterUpdate lowers it when the
        /// gauge callback runs.
        /// </summary>
        void OnFurnitureSelected(FurnitureController furniture)
        {
            ToyBox.AudioManager.Instance.QuickPlaySe("furniture");
            gameController.inputGuard.SetActive(true);
            gameController.rewardEffectViewer.MovePlayerIcon(furniture.transform.position, () =>
            {
                OnGetReward(furniture);
                gameController.roomManager.DeleteFurnitureNavigation();

                // Only one navigation timer runs at a time; each tap restarts the
                // ON_NAVIGATION_TIME delay before hints return.
                if (gameController.runningNaivgationCoroutine != null)
                    gameController.StopCoroutine(gameController.runningNaivgationCoroutine);
                gameController.runningNaivgationCoroutine = NavigationCoroutine();
                gameController.StartCoroutine(gameController.runningNaivgationCoroutine);
            });
        }
        void OnGetReward(FurnitureController furniture)
        {
            // Both rewards are rolled first, and SaveSearchGameData stores the turn's end state
            // before any animation plays, so leaving mid-animation resumes with the turn already
            // applied.
            int rewardBuddyCount = furniture.GetBuddyDust();
            RewardCharacterInfo rewardCharacter = furniture.GetRewardCharacter(gameController.conditionManager.CurrentConditionId);

            gameController.SaveSearchGameData(furniture, rewardBuddyCount);
            if (rewardCharacter == null)
                OnGetBuddyDust(rewardBuddyCount, furniture, () => { OnConditionTransition(furniture); });
            else
            {
                // When a character drops, the dust popup runs without a callback, and the
                // character branch alone continues to OnConditionTransition.
                gameController.ExecGetCharacter(rewardCharacter, (isFirst, isKey) =>
                    {
                        OnGetBuddyDust(rewardBuddyCount, furniture);
                        if (isKey) OnGetKeyChara(rewardCharacter, furniture);
                        else if (isFirst) OnGetFirstChara(rewardCharacter, furniture);
                        else OnGetPossessionChara(rewardCharacter, furniture);
                    });
            }
        }
        /// <summary>
        /// The count is only added once the popup finishes, so the on-screen score updates with the
        /// animation.
        /// </summary>
        void OnGetBuddyDust(int count, FurnitureController furniture, Action onFinished = null)
        {
            ToyBox.AudioManager.Instance.QuickPlaySe("appear");
            gameController.rewardEffectViewer.PopUpBuddyIcon(furniture.transform.position, () =>
            {
                gameController.TotalBuddyCount += count;
                if (onFinished != null) onFinished();
            });
        }
        void OnGetFirstChara(RewardCharacterInfo charaInfo, FurnitureController furniture)
        {
            gameController.rewardEffectViewer.PopUpShadowCharaIcon(furniture.transform.position, charaInfo.Id, () =>
            {
                gameController.modalGenerator.PopUpObtainCharaEvent(charaInfo, () =>
                {
                    OnConditionTransition(furniture);
                });
            });
        }
        void OnGetKeyChara(RewardCharacterInfo charaInfo, FurnitureController furniture)
        {
            if (Singleton<UserData>.Instance.userTutorialInfo.DoneFirstGetKeyChara)
                OnGetFirstChara(charaInfo, furniture);
            else
            {
                gameController.rewardEffectViewer.PopUpShadowCharaIcon(furniture.transform.position, charaInfo.Id, () =>
                {
                    gameController.modalGenerator.PopUpObtainCharaEvent(charaInfo, () =>
                    {
                        gameController.tutorialModalGenerator.PopUpTutorialModal(TutorialData.TutorialPhase.FirstGetKeyChara, () =>
                        {
                            Singleton<UserData>.Instance.userTutorialInfo.DoneFirstGetKeyChara = true;
                            OnConditionTransition(furniture);
                        });
                    });
                });
            }

        }
        void OnGetPossessionChara(RewardCharacterInfo charaInfo, FurnitureController furniture)
        {
            gameController.rewardEffectViewer.PopUpDefaultCharaIcon(furniture.transform.position, charaInfo.Id, () => { OnConditionTransition(furniture); });
        }

        /// <summary>
        /// A frozen meter first runs FreezeMeter, which can set meterPower to 0, so AddGauge may
        /// add nothing. Every branch ends by lowering inputGuard and checks isMax only after any
        /// tutorial closes.
        /// </summary>
        void OnMeterUpdate()
        {
            if (gameController.isMeterFreeze) FreezeMeter();

            gameController.enemyMeterInfo.enemyMeter.AddGauge(gameController.meterPower, (isMax) =>
            {
                if (Singleton<UserData>.Instance.userTutorialInfo.DoneAboutMeterCommon)
                {
                    if (isMax) OnMeterMax();
                    gameController.inputGuard.SetActive(false);
                }
                else
                {
                    // The meter tutorial first shows once the gauge reaches 9; below that the turn
                    // ends normally and the tutorial stays pending.
                    if (gameController.enemyMeterInfo.enemyMeter.CurrentGaugeCount >= 9)
                    {
                        gameController.tutorialModalGenerator.PopUpTutorialModal(TutorialData.TutorialPhase.AboutMeterCommon, () =>
                        {
                            Singleton<UserData>.Instance.userTutorialInfo.DoneAboutMeterCommon = true;
                            if (isMax) OnMeterMax();
                            gameController.inputGuard.SetActive(false);
                        }); 
                    }
                    else
                    {
                        if (isMax) OnMeterMax();
                        gameController.inputGuard.SetActive(false);
                    }
                }
            });
        }
        /// <summary>
        /// One frozen search is used up per call. At RESSURECTION_ALERT_COUNT the alert is shown,
        /// at RESSURECTION_METER_COUNT the normal icon returns, and at 0 or below normal gauge
        /// growth is restored.
        /// </summary>
        void FreezeMeter()
        {
            if (gameController.enemyMeterInfo.enemyMeter.CurrentFreezeConut <= 0)
                gameController.ReturnUsualMeterGauge();
            else
            {
                if (gameController.enemyMeterInfo.enemyMeter.CurrentFreezeConut == EnemyMeter.RESSURECTION_METER_COUNT) gameController.RessurectiontMeterGauge();
                else if (gameController.enemyMeterInfo.enemyMeter.CurrentFreezeConut == EnemyMeter.RESSURECTION_ALERT_COUNT) gameController.RessurectionAlartMeterGauge();
                
                // Decrement runs before EnemyMeterFreeze, which zeroes meterPower for this turn's
                // AddGauge.
                gameController.enemyMeterInfo.enemyMeter.CurrentFreezeConut--;
                gameController.EnemyMeterFreeze();
            }
        }

        /// <summary>
        /// Stored by the caller so the next tap can stop it before it fires.
        /// </summary>
        IEnumerator NavigationCoroutine()
        {
            yield return new WaitForSeconds(ON_NAVIGATION_TIME);
            gameController.roomManager.SetFurnitureNavigation();
        }

        /// <summary>
        /// A kept condition only uses up one remaining turn. A new condition shows a banner and
        /// modal, switches, and the first time shows a tutorial before the meter update.
        /// </summary>
        void OnConditionTransition(FurnitureController furniture)
        {
            int nextCondition = furniture.GetChangeCondition(gameController.conditionManager.CurrentConditionId);
            if (gameController.conditionManager.IsKeepCondition(nextCondition))
            {
                gameController.conditionManager.UpdateRemaining();
                OnMeterUpdate();
            }
            else
            {
                // The third argument lets the banner open the condition modal and pass on its own
                // continuation, cb.
                gameController.modalGenerator.PopUpConditionEventBanner(gameController.currentStageInfo.StageId, furniture.FurnitureId, cb => { gameController.modalGenerator.PopUpConditionModal(nextCondition, cb); }, () =>
                {
                    gameController.conditionManager.ConditionTransition(nextCondition);

                    if (Singleton<UserData>.Instance.userTutorialInfo.DoneFirstCondition) OnMeterUpdate();
                    else
                    {
                        gameController.tutorialModalGenerator.PopUpTutorialModal(TutorialData.TutorialPhase.FirstConditionEvent, () =>
                        {
                            Singleton<UserData>.Instance.userTutorialInfo.DoneFirstCondition = true;
                            OnMeterUpdate();
                        });
                    }
                });
            }
        }
    }

    // ゲームシーン内でフェーズを管理する定数
    const string START_UP_PHASE = "StartUpPhase";
    const string SEARCH_PHASE = "SearchPhase";
    const string HIDE_PHASE = "HidePhase";
    const string BATTLE_PHASE = "BattlePhase";

    // シーン内で使用するボタン
    [SerializeField, Header("シーン内で使用するボタン")]
    GameButton buttons;

	// 敵メーター
	[SerializeField, Header("敵メーター")] 
	EnemyMeterInfo enemyMeterInfo; 

    /// <summary>
    /// Gauge added per search; set to 0 while the meter is frozen, with the real value kept in
    /// enemyMeterIncreaceBuf.
    /// </summary>
    [SerializeField, Range(1, 28), Header("メーター増加量")]
    uint meterPower = 1;

    // モーダル生成クラス
    [SerializeField, Header("モーダル生成クラス")]
    GameModalGenerator modalGenerator;

    [SerializeField, Header("チュートリアル表示クラス")]
    TutorialModalGenerator tutorialModalGenerator;

    // スコア表示機能
    [SerializeField, Header("スコア表示機能")]
    DisplayRewardNum buddyScoreViewer;

    // 入力防止用
    [SerializeField, Header("入力防止用")]
    GameObject inputGuard;

    // 生成されたステージの管理クラス(初期値はNone)
    [SerializeField, Header("生成されたステージの管理クラス(初期値はNone)")]
    RoomManager roomManager;
    
    // 現在のステージ情報
    [SerializeField, Header("現在のステージ情報")]
    GameStageData.GameStageInfo currentStageInfo;
    public GameStageData.GameStageInfo CurrentStageInfo { get { return currentStageInfo; } }

    // コンディション管理
    GameConditionManager conditionManager;

    // プレイヤーのアイコン関連処理クラス
    [SerializeField]
    GameRewardEffectViewer rewardEffectViewer;

    // 現在のフェーズ
    GamePhase currentPhase;
    /// <summary>
    /// Optional callback for the current phase, run once when PhaseTransition leaves that phase.
    /// </summary>
    Action onPhaseFinished;
    bool willClear = false;
    int openStageId = 0;

    // 待機中のパネル
    [SerializeField, Header("待機中のパネル")]
    GameObject idlePanel;

    // 探索開始、終了のタッチ防止用
    [SerializeField, Header("探索開始、終了のタッチ防止用")]
    GameObject uiCurtain;

    // 広告表示中のタッチ防止用
    [SerializeField, Header("広告表示中のタッチ防止用")]
    GameObject adsCurtain;

    // 敵接近アニメーション
    [SerializeField, Header("敵接近アニメーション")]
    AnimationCallBackSender enemyApproachAnimation;

    // 隠れスタートアニメーション
    [SerializeField, Header("隠れスタートアニメーション")]
    AnimationCallBackSender hideStartAnimation;

    // 探索スタートアニメーション
    [SerializeField, Header("探索スタートアニメーション")]
    AnimationCallBackSender searchStartAnimation;

    // 探索終了アニメーション
    [SerializeField, Header("探索終了アニメーション")]
    AnimationCallBackSender searchFinishAnimation;

    int UserBuddyCount { get { return Singleton<UserData>.Instance.userStatus.userHokoriNum; } }
    int gameBuddyCount = 0;
    /// <summary>
    /// Stored as an offset from the server count. Example: server 100, set 130 gives gameBuddyCount
    /// 30. Setting -5 clamps to 0, giving -100. Every set refreshes the score display.
    /// </summary>
    public int TotalBuddyCount { get { return UserBuddyCount + gameBuddyCount; }
        set { gameBuddyCount = Mathf.Clamp(value, 0, Define.MAX_BUDDY_COUNT) - UserBuddyCount; buddyScoreViewer.UpdateScore(TotalBuddyCount); }}

    bool isMeterFreeze = false;
    public bool IsMeterFreeze { get { return isMeterFreeze; } set { isMeterFreeze = value; } }
    /// <summary>
    /// Holds meterPower while it is zeroed by a freeze; ReturnUsualMeterGauge copies it back.
    /// </summary>
    uint enemyMeterIncreaceBuf = 0;

    /// <summary>
    /// Exposes the timer used by SearchPhase, which stops and replaces it on each furniture tap.
    /// </summary>
    public IEnumerator RunningNavigationCoroutine { get { return runningNaivgationCoroutine; } set { runningNaivgationCoroutine = value; } }
    public const int ON_NAVIGATION_TIME = 15;
    IEnumerator runningNaivgationCoroutine;

    // ローカルデータの読み込み
    void LoadLocalData()
    {
        // With no local save yet, the total starts at the server count, giving gameBuddyCount 0.
        TotalBuddyCount = ProtectedPlayerPrefs.GetInt("localTotalaBuddyNum", Singleton<UserData>.Instance.userStatus.userHokoriNum);
        buddyScoreViewer.SetScore(TotalBuddyCount);

        string phase = ProtectedPlayerPrefs.GetString("localNowPhase", START_UP_PHASE);
        int meterCount = ProtectedPlayerPrefs.GetInt("localEnemyMeter", 0);

        bool isFreeze = ProtectedPlayerPrefs.GetBool("localFreezeFlag", false);
        int meterFreezeCount = ProtectedPlayerPrefs.GetInt("localFreezeCount", 0);
        // Default 3 is used when no saved meter power exists, the same default ResetFreezeMode
        // uses.
        int enemyPower = ProtectedPlayerPrefs.GetInt("localEnemyMeterPower", 3);

        switch (phase)
        {
            case SEARCH_PHASE:
                ResumeSearchPhase(meterCount, meterFreezeCount, isFreeze, enemyPower);
                break;
            case BATTLE_PHASE:
                ResumeBattlePhase(); // ローカルに保存したものは途中経過のlostbuddyの保存そのままが入る
                break;
            case HIDE_PHASE:
                ResumeHidePhase(meterCount);
                break;
            case START_UP_PHASE:
                ResumeStartUpPhase();
                break;
            default:
                break;
        }

        // Condition and position are applied after the phase is entered, so they override what the
        // phase's OnPhaseEnter set on the condition manager and player icon.
        int condition = ProtectedPlayerPrefs.GetInt("localHokoriCondition", 1);
        int conditionCount = ProtectedPlayerPrefs.GetInt("localHokoorinConditionCount", 3);
        Vector2 playerPos = new Vector2(
            ProtectedPlayerPrefs.GetFloat("localPlayerPosX", rewardEffectViewer.GetPlayerPosition().x),
            ProtectedPlayerPrefs.GetFloat("localPlayerPosY", rewardEffectViewer.GetPlayerPosition().y));

        rewardEffectViewer.SetPlayerPosition(playerPos);
        conditionManager.ConditionTransition(condition);
        conditionManager.SetLastRemainingCount(conditionCount);
    }

    // ゲームのローカルデータ保存に使用する計算処理
    int GetNextSimulatedCondition(FurnitureController furniture)
    {
        // Predicts the condition after this turn without changing conditionManager. A kept
        // condition whose last remaining turn is used up falls back to condition 1.
        int nextCondition = furniture.GetChangeCondition(conditionManager.CurrentConditionId);

        if (conditionManager.IsKeepCondition(nextCondition))
        {
            // Example: RemainingCount 1 gives 0, so condition 1 is predicted.
            if (conditionManager.RemainingCount - 1 <= 0) return 1;
            return conditionManager.CurrentConditionId;
        }
        return nextCondition;
    }
    int GetNextSimulatedRemainingCount(int nextCondition)
    {
        if (nextCondition == 1)
            return 3;
        
        if (!conditionManager.IsKeepCondition(nextCondition))
            return 3;

        // Predicted remaining turns for a kept condition. Mathf.Repeat keeps c in 0..2, so the
        // result is 1..3. Example: Remaining 3 gives c 1, result 2; Remaining 2 gives c 0, result
        // 1.
        int c = conditionManager.RemainingCount - 2;
        return (int)Mathf.Repeat(c, 3) + 1;
    }

    // 探索結果をローカルデータに保存
    void SaveSearchGameData(FurnitureController furniture, int rewardBuddyCount)
    {
        // コイン数を保存
        int totalBuddyNnum = TotalBuddyCount + rewardBuddyCount;
        // Saves the total including this turn's dust, even though TotalBuddyCount itself only
        // rises when the dust popup finishes.
        LocalData.SetTotalBuddyData(totalBuddyNnum);

        // コンディションを保存
        int nextCondition = GetNextSimulatedCondition(furniture);
        int nextConditionCount = GetNextSimulatedRemainingCount(nextCondition);
        LocalData.SetConditionData(nextCondition, nextConditionCount);

        // 敵メーターのカウントを保存
        int nextMeterNum = enemyMeterInfo.enemyMeter.CurrentGaugeCount + (int)meterPower;
        // Saved as current plus meterPower, which is 0 while frozen. The saved value can exceed
        // the max; SearchPhase's entry check treats any value at or above the max as full.
        LocalData.SetEnemyMeterData(nextMeterNum);

        // 敵復活後のカウントを保存
        int nextMeterFreezeCount = enemyMeterInfo.enemyMeter.CurrentFreezeConut - 1;
        // Saves the freeze count one lower, matching the decrement FreezeMeter will make this
        // turn.
        LocalData.SetEnemyFreezeCount(isMeterFreeze, nextMeterFreezeCount);

        // プレイヤーの位置を保存(家具に移動する前呼ぶこと)
        LocalData.SetPlayerData(furniture.transform.position);
    }

    // ローカルデータに合わせてフェーズ復帰
    void ResumeSearchPhase(int meterCount, int meterFreezeCount, bool meterFreezeFlag, int enemyPower)
    {
		// Restores gauge, freeze count and saved meter power before entering SearchPhase, so its
		// full-gauge check sees the saved gauge.
		enemyMeterInfo.enemyMeter.SetGaugeCount(meterCount, null);
        buttons.SetStageButtonActive(false);
		enemyMeterInfo.enemyMeter.CurrentFreezeConut = meterFreezeCount;
        // The saved power goes into the buffer, not meterPower, so ReturnUsualMeterGauge can
        // restore it when the freeze ends.
        enemyMeterIncreaceBuf = (uint)enemyPower;
        isMeterFreeze = meterFreezeFlag;
        if (isMeterFreeze) SetFreezeMode(enemyMeterInfo.enemyMeter.CurrentFreezeConut);
        PhaseTransition(new SearchPhase(this));
    }

    void ResumeBattlePhase()
    {
		enemyMeterInfo.enemyMeter.SetGaugeCount(EnemyMeter.MAX_GAUGE_COUNT, null);
        buttons.SetStageButtonActive(false);
        // A resumed battle has a full gauge and reuses the lost amount stored under
        // localBattleLostBuddy; the constructor saves it again.
        PhaseTransition(new BattlePhase(this, ProtectedPlayerPrefs.GetInt("localBattleLostBuddy", 0)));
    }

    void ResumeHidePhase(int meterCount)
    {
		enemyMeterInfo.enemyMeter.SetGaugeCount(meterCount, null);
        buttons.SetStageButtonActive(false);
        PhaseTransition(new HidePhase(this));
    }

    void ResumeStartUpPhase()
    {
        buttons.SetStageButtonActive(true);
        PhaseTransition(new StartUpPhase(this));
    }

    /// <summary>
    /// The condition manager must exist before LoadLocalData or any phase uses it. Room data
    /// arrives from the server, and only then is the phase chosen.
    /// </summary>
    protected override void OnSceneLoad()
    {
        conditionManager = new GameConditionManager(rewardEffectViewer.GetConditionIconViewer());
		inputGuard.gameObject.SetActive(false);

        // 現在のステージ情報取得
        currentStageInfo = ScriptableObjectBase<GameStageData>.Instance.GetStageInfo(Singleton<UserData>.Instance.userStatus.userTitleStageNum);
        PlayBgm();
        ExecSetButton();

        // サーバーから情報取得
        ExecGetRoomInfo(() =>
        {
            // 家具ナビさせる
			roomManager.SetFurnitureNavigation();
            // Only players past the intro tutorial resume saved progress; new players start
            // straight in SearchPhase and see the intro tutorial.
            if (Singleton<UserData>.Instance.userTutorialInfo.DoneAboutGameCommon)
            {
                LoadLocalData();
                ExecSceneFadeIn();
            }
            else
            {
                buddyScoreViewer.SetScore(TotalBuddyCount);
                ExecSceneFadeIn();
                // A new player begins searching at once; the start animation plays only after the
                // tutorial closes.
                PhaseTransition(new SearchPhase(this));
                buttons.SetStageButtonActive(false);
                tutorialModalGenerator.PopUpTutorialModal(TutorialData.TutorialPhase.AboutGameCommon, () =>
                {
                    Singleton<UserData>.Instance.userTutorialInfo.DoneAboutGameCommon = true;
                    searchStartAnimation.gameObject.SetActive(true);
                    uiCurtain.SetActive(true);
                    searchStartAnimation.Play(() =>
                    {
                        searchStartAnimation.gameObject.SetActive(false);
                        uiCurtain.SetActive(false);
                    });
                });
            }
        });
        
    }

    protected override void OnSceneExit()
    {
        ToyBox.AudioManager.Instance.StopBgm(0.7f);

        ExecSceneFadeOut();
	}

    protected override void OnSceneUnLoad()
    {
        // Records the active phase on unload so LoadLocalData reopens the same phase.
        if (currentPhase != null) LocalData.SetPhaseData(currentPhase.PhaseName);
    }

    // フェーズ移行処理
    void PhaseTransition(GamePhase nextPhase, Action onPhaseFinished = null)
    {
        // A null phase is ignored, leaving the current phase running.
        if (nextPhase == null) return;

        // 現在のフェーズで終了するための処理
        if (currentPhase != null) currentPhase.OnPhaseExit();
        // The old phase's exit and finish callback run before the switch, so the outgoing phase
        // can still reset shared UI.
        if (this.onPhaseFinished != null) this.onPhaseFinished();

        // 次のフェーズに処理を構成する
        currentPhase = nextPhase;
        this.onPhaseFinished = onPhaseFinished;

        // The name is saved before OnPhaseEnter, so a phase whose entry moves straight on, such as
        // SearchPhase with a full gauge, gets its name replaced by the later transition.
        LocalData.SetPhaseData(currentPhase.PhaseName);

        currentPhase.OnPhaseEnter();
    }

    /// <summary>
    /// Stores the stage-progress values as they are given.
    /// </summary>
    void OnUpdatedStageProgress(bool isClear, int openStageId)
    {
        willClear = isClear;
        this.openStageId = openStageId;
    }

    // 図鑑シーン遷移処理
    public void OnCollectionSceneTransition() { SceneTransition(GameScene.Collection); }
    // タイトルシーン遷移処理
    public void OnTitleSceneTransition() { SceneTransition(GameScene.Title); }


    // **************************************ゲームシーン内の処理**************************************
    // ボタンの初期化
    void ExecSetButton()
    {
        buttons.hideButton.Initialize(new ToyBox.ButtonAction(ToyBox.ButtonEventTrigger.OnClick, OnHideButton));
        buttons.stageSelectButton.Initialize(new ToyBox.ButtonAction(ToyBox.ButtonEventTrigger.OnClick, modalGenerator.PopUpSelectRoomModal));
        buttons.stageSelectTextButton.Initialize(new ToyBox.ButtonAction(ToyBox.ButtonEventTrigger.OnClick, modalGenerator.PopUpSelectRoomModal));
        buttons.collectionButton.Initialize(new ToyBox.ButtonAction(ToyBox.ButtonEventTrigger.OnClick, () => { OnCollectionSceneTransition(); }));
        buttons.menuButoon.Initialize(new ToyBox.ButtonAction(ToyBox.ButtonEventTrigger.OnClick, () => { modalGenerator.PopUpMenuModal(roomManager); }));
        // The quest buttons start a search from start-up; StartUpPhase.OnPhaseExit restores the
        // search UI.
        buttons.questButton.Initialize(new ToyBox.ButtonAction(ToyBox.ButtonEventTrigger.OnClick, () => { PhaseTransition(new SearchPhase(this)); }));
        buttons.questTextButton.Initialize(new ToyBox.ButtonAction(ToyBox.ButtonEventTrigger.OnClick, () => { PhaseTransition(new SearchPhase(this)); }));
    }

    void OnHideButton()
    {
        // Hiding is worth at least 3 gauge points. Example: with the gauge 1 below max, 3 is
        // shown; at 0 the full MAX_GAUGE_COUNT is shown.
        int meterNum = Mathf.Clamp(EnemyMeter.MAX_GAUGE_COUNT - enemyMeterInfo.enemyMeter.CurrentGaugeCount, 3, EnemyMeter.MAX_GAUGE_COUNT);

        if (Singleton<UserData>.Instance.userTutorialInfo.DoneFirstHideMode) modalGenerator.PopUpHideModal(meterNum, () => { PhaseTransition(new HidePhase(this)); });
        else
        {
            tutorialModalGenerator.PopUpTutorialModal(TutorialData.TutorialPhase.FirstHideMode, () =>
            {
                Singleton<UserData>.Instance.userTutorialInfo.DoneFirstHideMode = true;
                modalGenerator.PopUpHideModal(meterNum, () => { PhaseTransition(new HidePhase(this)); });
            });
        }
    }

	// サーバーから部屋情報取得
	void ExecGetRoomInfo(Action onFinished)
    {
        // Builds the stage from its info and points its canvas at the scene camera before asking
        // the server for room and furniture data.
        roomManager = currentStageInfo.GenerateStage().GetComponentInChildren<RoomManager>();
        roomManager.GetComponentInParent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
        roomManager.GetComponentInParent<Canvas>().worldCamera = DefaultCamera;
        roomManager.Initialize();
        Api.CallGetStageInfoApi(currentStageInfo.StageId, roomManager.FurnitureCount, (roomModel, furnitureModels) =>
        {
            roomManager.SetModelData(roomModel, furnitureModels);
            // The boss button opens only the status modal; a battle itself starts through the hide
            // flow.
            roomManager.SetBossButtonAction(OnBattleReady);
            onFinished();
        });
    }

    
    // サーバーから所持キャラ数変更
    void ExecGetCharacter(RewardCharacterInfo charaInfo, Action<bool, bool> onFinished)
    {
        // The server reports a type; only type 1 counts as a first get. A first get raises the
        // stage's possession count and checks for a key character before onFinished(isFirst,
        // isKey) runs.
        Api.CallRegisterCharaApi(currentStageInfo.StageId, charaInfo.Id, charaInfo.Size, roomManager.AddCharacterInfo,
                                (type, count) =>
                                {
                                    if (!IsFirstGetChara(type)) onFinished(false, false);
                                    else
                                    {
                                        UpdatePossessionCount();
                                        UpdateRoomIfKeyCharacter(charaInfo, (iskeyCharacter) => { onFinished(true, iskeyCharacter); });
                                    }
                                });
    }
    bool IsFirstGetChara(int type)
    {
        return type == 1;
    }
    void UpdatePossessionCount(int count = 1)
    {
        // Adds to the possession entry whose stageId matches the current stage.
        var possessionRate = Singleton<UserData>.Instance.userStatus.userPossessionRate.Find(a => a.stageId == currentStageInfo.StageId);
        possessionRate.userCharaNum += count;
    }

    void UpdateRoomIfKeyCharacter(RewardCharacterInfo charaInfo, Action<bool> onFinished)
    {
        var keyCharacterInfos = roomManager.KeyCharaInfo;
        var keyChara = keyCharacterInfos.Find(a => a.CharaId == charaInfo.Id);
        // Not a key character: reports false at once, with no server call.
        if (keyChara == null)
        {
            if (onFinished != null) onFinished(false);
            return;
        }
        keyChara.OnGetChara();
        // The flow resumes only after the server confirms the key-character update; the local
        // possession flag below is set right away.
        Api.CallUpdateStageKeyChara(currentStageInfo.StageId, keyChara.NotificationKey, (isStageClear, openStageId) =>
        {
            onFinished(true);
        });

        var keyCharaData = Singleton<UserData>.Instance.userStatus.keyCharaDatas.Find(a => a.keyCharaId == keyChara.CharaId);
        keyCharaData.possessionFlag = true;
    }

    // サーバーにバディ数を更新
    void ExecUpdateBuddyCount(Action onFinished)
    {
        // Folds the session offset into the server count and zeroes it, so TotalBuddyCount is
        // unchanged while UserBuddyCount now holds the whole value.
        Singleton<UserData>.Instance.userStatus.userHokoriNum = TotalBuddyCount;
        gameBuddyCount = 0;
        Api.CallUpdateUserBuddyCountApi(Singleton<UserData>.Instance.userStatus.userHokoriNum, onFinished);
    }

    // ステージ遷移
    public void StageTransition(int stageId) 
    {
        Singleton<UserData>.Instance.userStatus.userTitleStageNum = stageId;
        // A freeze carries over only when reloading the same stage; switching stages clears it
        // before the scene reloads.
        if(currentStageInfo.StageId != stageId) isMeterFreeze = false;
        ProtectedPlayerPrefs.SetBool("localFreezeFlag", isMeterFreeze);
        SceneTransition(GameScene.SearchGame);
    }

    // 戦闘開始処理
    public void OnBattleReady() 
    {
        string enemyName = ScriptableObjectBase<EnemyData>.Instance.GetEnemyInfoFromStageId(currentStageInfo.StageId).EnemyName;
        int enemyBuddyNum = roomManager.BossPower;
        modalGenerator.PopUpEnemyStatusModal(enemyName, enemyBuddyNum, currentStageInfo.StageId, roomManager.CurrentVictoryCount);
    }

	// 敵メーターシーン操作関連
    // 敵メーター通常処理復帰
    void ReturnUsualMeterGauge()
    {
        // Ends a freeze: meterPower gets back the buffered value and the freeze label and alert
        // are hidden.
        meterPower = enemyMeterIncreaceBuf;
        isMeterFreeze = false;
        enemyMeterInfo.meterFreezeLabel.gameObject.SetActive(false);
        enemyMeterInfo.resurrectionAlart.gameObject.SetActive(false);
    }
    void RessurectiontMeterGauge()
    {
        enemyMeterInfo.meterFreezeLabel.SetSprite("comment03");

        ToyBox.AudioManager.Instance.QuickPlaySe("resurrection");

        enemyMeterInfo.resurrectionAlart.gameObject.SetActive(false);
        enemyMeterInfo.meterIconSprite.SetSprite("ui_enemy_meter_icon");
    }
    void RessurectionAlartMeterGauge()
    {
        enemyMeterInfo.resurrectionAlart.gameObject.SetActive(true);
        enemyMeterInfo.resurrectionAlart.Play(null);
    }

    // 探索フェーズ中に敵メーターを停止フェーズに移行
    public void SetFreezeMode(int freezeRemainCount)
    {
        enemyMeterInfo.enemyMeter.GaugeReset();
        enemyMeterInfo.meterFreezeLabel.gameObject.SetActive(true);
        enemyMeterInfo.meterFreezeLabel.SetSprite("comment02");
        enemyMeterInfo.meterIconSprite.SetSprite("ui_enemy_meter_icon_down");

        // Counts below the alert threshold show the alert at once; a count of 0 or less ends the
        // freeze right away.
        if (freezeRemainCount < EnemyMeter.RESSURECTION_ALERT_COUNT)
        {
            RessurectionAlartMeterGauge();
            if(freezeRemainCount < 1)
            {
                ReturnUsualMeterGauge();
                enemyMeterInfo.meterIconSprite.SetSprite("ui_enemy_meter_icon");
            }
        }
    }
    // バトル後のクリア時にメーターのリセット
    public void ResetFreezeMode()
    {
        enemyMeterInfo.meterFreeezText.SetActive(false);
        enemyMeterInfo.meterFreezeLabel.gameObject.SetActive(false);
        enemyMeterInfo.resurrectionAlart.gameObject.SetActive(false);
        enemyMeterInfo.meterIconSprite.SetSprite("ui_enemy_meter_icon");

        // After a battle, meterPower is reloaded from the saved power, default 3, replacing any
        // zero left by a freeze.
        meterPower = (uint)ProtectedPlayerPrefs.GetInt("localEnemyMeterPower", 3);
    }
    void EnemyMeterFreeze()
    {
        // The guard keeps later frozen turns from storing 0 into the buffer and losing the real
        // gauge power.
        if(meterPower == 0) return;
        enemyMeterIncreaceBuf = meterPower;
        meterPower = 0;
        LocalData.SetEnemyMeterPower((int)enemyMeterIncreaceBuf);
    }

	public void PlayBgm()
	{
		// Stage ids 1 to 4 each register their own track; any other id registers nothing, so
		// PlayBgm replays whatever track was last registered.
		switch (currentStageInfo.StageId)
		{
			case 1:
				ToyBox.AudioManager.Instance.RegisterBgm("living");
				break;
			case 2:
				ToyBox.AudioManager.Instance.RegisterBgm("chirdren's");
				break;
			case 3:
				ToyBox.AudioManager.Instance.RegisterBgm("study");
				break;
			case 4:
				ToyBox.AudioManager.Instance.RegisterBgm("japanese");
				break;
		}
		ToyBox.AudioManager.Instance.PlayBgm(0.7f);
	}
}
