/*
 * Connects the in-game menu's six buttons to the modals or scene changes they open, creating each
 * modal from its prefab through InstantiateModal. The room-information path goes deepest. It hands
 * the room's key characters to RoomInformationModal, and tapping an unowned key character opens a
 * rumor modal, behind a rewarded ad when that character's tipsAdsFlag is set. The scene controller
 * is fetched from menuModal each time it is needed rather than stored.
 */
using System;
using ToyBox;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// ModalGeneratorを継承したModalManagerクラス
/// </summary>
public class MenuModalManager : ModalGenerator
{
    [SerializeField]
    private MenuModal menuModal = null;

    /// <summary>
    /// Links one menu button to the modal prefab it opens.
    /// </summary>
    [Serializable]
    public class ModalData
    {
        public UIButton button;             //生成のトリガーとなるボタン
        public GameObject modalPrefab;      //生成するモーダルのPrefab
    }

    [SerializeField]
    private ModalData roomInformation = null;
    [SerializeField]
    private ModalData memories = null;
    [SerializeField]
    private ModalData setting = null;
    [SerializeField]
    private ModalData help = null;
    [SerializeField]
    private ModalData titleBack = null;
    [SerializeField]
    private ModalData other = null;
    
    [SerializeField]
    private GameObject storyInfoModal = null;
    [SerializeField]
    private GameObject rumorModal = null;
    [SerializeField]
    private GameObject rumorAdsModal = null;

    /// <summary>
    /// Modal生成のトリガーとなるボタンに対して、ボタンのコールバックを設定する
    /// </summary>
    private void Start()
    {
        roomInformation.button.Initialize(new ButtonAction(ButtonEventTrigger.OnClick, RoomInformationButton));
        memories.button.Initialize(new ButtonAction(ButtonEventTrigger.OnClick, MemoriesButton));
        setting.button.Initialize(new ButtonAction(ButtonEventTrigger.OnClick, SettingButton));
        help.button.Initialize(new ButtonAction(ButtonEventTrigger.OnClick, HelpButton));
        titleBack.button.Initialize(new ButtonAction(ButtonEventTrigger.OnClick, TitleBackButton));
        other.button.Initialize(new ButtonAction(ButtonEventTrigger.OnClick, OtherButton));

        //このモーダルが使用するカメラの設定
        modalCamera = menuModal.ModalCamera;
    }

    //ボタンに設定するコールバック
    private void RoomInformationButton()
    {
        var modal = InstantiateModal(roomInformation.modalPrefab) as RoomInformationModal;
        var roomManager = menuModal.GetRoomManager();

        // The callback receives the tapped key character's data. RoomInformationModal calls it
        // only for characters the user does not own yet.
        modal.Initialize(
            roomManager.RoomId,
            roomManager.CurrentVictoryCount,
            roomManager.KeyCharaInfo,
            (charaData) =>
            {
                // Ad-gated characters go through a yes/no prompt and an ad. The room modal's
                // SetEnableInputGuard is passed along so its guard panel blocks input while the ad
                // plays.
                if (charaData.tipsAdsFlag)
                {
                    //広告を再生するのに同意を取る
                    PopUpRumorModalWithAds(charaData, modal.SetEnableInputGuard);
                }
                else
                {
                    PopUpRumorModal(charaData);
                }
            });

        modal.Show();
    }
    /// <summary>
    /// うわさ見るModalを出す処理
    /// </summary>
    /// <param name="charaData"></param>
    private void PopUpRumorModal(CharacterData.CharaData charaData)
    {
        var rumorInfoModal = InstantiateModal(rumorModal) as RumorModal;

        // Missing tips become empty strings. For example, a one-tip array gives an empty
        // tipsText2, which RumorModal then leaves unwritten.
        var tipsText1 = charaData.tips.Length >= 1 ? charaData.tips[0] : string.Empty;
        var tipsText2 = charaData.tips.Length >= 2 ? charaData.tips[1] : string.Empty;
        // tipsAdsFlag is reused as isShowWarning, so the warning image appears only for ad-gated
        // characters.
        rumorInfoModal.Initialize(tipsText1, tipsText2, charaData.rarity, charaData.tipsAdsFlag);

        rumorInfoModal.Show();
    }

    /// <summary>
    /// うわさ見るModalを出す処理 ※広告再生後
    /// </summary>
    private void PopUpRumorModalWithAds(CharacterData.CharaData charaData, Action<bool> onAdsShowing)
    {
        PopUpCommonYesNoModal(rumorAdsModal, "広告をみる？",
            "ほこりん発見のうわさがよめるよ！",
            (show) =>
            {
                // Declining the prompt ends here, before the input guard is raised.
                if (show == false)
                {
                    return;
                }

                onAdsShowing?.Invoke(true); //広告再生開始のフラグを立てる
                UnityAdsController.ShowRewardedAd((result) =>
                {
                    // The guard is lowered first for every ad result, so the room modal accepts
                    // input again whatever the outcome.
                    onAdsShowing?.Invoke(false);
                    switch (result)
                    {
                        case ShowResult.Finished:
                            // Only a fully watched ad reveals the rumor, through the same method
                            // used for characters without an ad.
                            PopUpRumorModal(charaData);
                            break;
                        case ShowResult.Failed:
                            PopUpCommonMessageModal("広告エラー", "広告エラーが発生しました。\n再試行してください。");
                            break;
                        case ShowResult.Skipped:
                            PopUpCommonMessageModal("広告エラー",
                                "広告が中断されました。\n広告は最後までご視聴いただく必要があります。");
                            break;
                    }
                });
            });
    }

    //ボタンに設定するコールバック
    private void MemoriesButton()
    {
        var memoriesModal = InstantiateModal(memories.modalPrefab) as MemoriesModal;
        // The story button inside the memories modal calls back into OpenStoryInfoModal below.
        memoriesModal.OnInitialize(menuModal.OnGetSearchGameSceneController(), OpenStoryInfoModal);

        memoriesModal.Show();
    }

    //ボタンに設定するコールバック
    private void SettingButton()
    {
        var configurationModal = InstantiateModal(setting.modalPrefab) as ConfigurationModal;
        configurationModal.OnInitialize();

        configurationModal.Show();
    }

    //ボタンに設定するコールバック
    private void HelpButton()
    {
        //ヘルプScene
        var searchGameSceneController = menuModal.OnGetSearchGameSceneController();
        // Help switches straight to its own scene, with no modal.
        searchGameSceneController.SceneTransition(GameScene.Help);
    }


    //ボタンに設定するコールバック
    private void TitleBackButton()
    {
        var titleBackModal = InstantiateModal(titleBack.modalPrefab) as TitleBackModal;
        // The title transition runs only after the user confirms in the title-back modal.
        titleBackModal.OnInitialize(() =>
        {
            var searchGameSceneController = menuModal.OnGetSearchGameSceneController();
            searchGameSceneController.OnTitleSceneTransition();
        });

        titleBackModal.Show();
    }

    //ボタンに設定するコールバック
    private void OtherButton()
    {
        var otherModal = InstantiateModal(other.modalPrefab) as OtherModal;

        otherModal.Show();
    }

    /// <summary>
    /// ストーリーモーダルを開く
    /// </summary>
    public void OpenStoryInfoModal()
    {
        var storyModal = InstantiateModal(storyInfoModal) as StoryInfoModal;

        storyModal.OnInitialize(
            () =>
            {
                // Confirming the story modal switches to the story scene.
                menuModal.OnGetSearchGameSceneController().SceneTransition(GameScene.Story);
            }
            );

        storyModal.Show();
    }
}
