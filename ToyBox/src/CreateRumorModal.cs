/*
 * Shows a rumor modal with two tips and a rarity, either after a rewarded ad or directly. On the
 * ad path, a failed or skipped ad produces an error message instead of the modal.
 */
using ToyBox;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// ModalGeneratorを継承したRumorModalを生成するModalManagerクラス
/// </summary>
public class CreateRumorModal : ModalGenerator
{
    public void OpenModal(GameObject rumorModal,string tips_1, string tips_2, int rarity)
    {
        UnityAdsController.ShowRewardedAd((result) =>
        {
            switch (result)
            {
                case ShowResult.Failed:
                    PopUpCommonMessageModal("広告エラー", "広告エラーが発生しました。\n再試行してください。");
                    break;
                case ShowResult.Skipped:
                    PopUpCommonMessageModal("広告エラー", "広告が中断されました。\n広告は最後までご視聴いただく必要があります。");
                    break;
                // The remaining result creates the modal with its warning image shown, because
                // isShowWarning defaults to true.
                default:
                    var modal = InstantiateModal(rumorModal) as RumorModal;
                    modal.Initialize(tips_1, tips_2, rarity);
                    modal.Show();
                    break;
            }
        });
    }

    public void NoAdsOpenModal(GameObject rumorModal, string tips_1, string tips_2, int rarity)
    {
        var modal = InstantiateModal(rumorModal) as RumorModal;
        // Passing false hides the warning image that the ad path leaves visible.
        modal.Initialize(tips_1, tips_2, rarity, false);
        modal.Show();
    }
}
