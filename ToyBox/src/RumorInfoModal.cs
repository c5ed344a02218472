/*
 * Confirmation step before a rumor. Initialize stores the creator, tips and rarity. The yes button
 * passes them, with the rumor prefab, to CreateRumorModal.OpenModal, which goes through a rewarded
 * ad, and then hides this modal.
 */
using ToyBox;
using UnityEngine;

/// <summary>
/// ToyBox.ModalControllerを継承した、RumorModalを管理するクラス
/// </summary>
public class RumorInfoModal : ModalController
{
    [SerializeField]
    private GameObject rumorModalPrefab = null;
    [SerializeField]
    private UIButton yesButton = null;

    private CreateRumorModal createRumorModal = null;
    private string tips_1 = null;
    private string tips_2 = null;
    private int rarity = 0;

    private Camera rumorModalCamera = null;

    private void Start()
    {
        yesButton.Initialize(new ButtonAction(ButtonEventTrigger.OnClick, OnOpenRumorModal));
    }

    public void Initialize(CreateRumorModal createRumorModal, string tips_1, string tips_2, int rarity)
    {
        this.createRumorModal = createRumorModal;
        this.tips_1 = tips_1;
        this.tips_2 = tips_2;
        this.rarity = rarity;
    }

    private void OnOpenRumorModal()
    {
        createRumorModal.OpenModal(rumorModalPrefab, tips_1, tips_2, rarity);
        Hide();
    }
}
