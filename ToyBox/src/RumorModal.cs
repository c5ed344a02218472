/*
 * Displays up to two numbered tips, a rarity row and an optional warning image. Callers pass an
 * empty second tip when there is only one.
 */
using ToyBox;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ToyBox.ModalControllerを継承した、RumorModalを管理するクラス
/// </summary>
public class RumorModal : ModalController
{
    [SerializeField]
    private Text tipsText_1 = null;
    [SerializeField]
    private Text tipsNumberText_1 = null;
    [SerializeField]
    private Text tipsText_2 = null;
    [SerializeField]
    private Text tipsNumberText_2 = null;
    [SerializeField]
    private Image warningText = null;
    [SerializeField]
    private RarityToggleViewer rarityViewer = null;

    public void Initialize(string tips_1, string tips_2, int rarity, bool isShowWarning = true)
    {
        tipsText_1.text = tips_1;
        tipsNumberText_1.text = "1,";
        // With an empty second tip, its text and "2," label are not written and keep whatever the
        // prefab holds.
        if (!string.IsNullOrEmpty(tips_2))
        {
            tipsText_2.text = tips_2;
            tipsNumberText_2.text = "2,";
        }
        warningText.gameObject.SetActive(isShowWarning);
        rarityViewer.SetRarity(rarity);
    }
}
