/*
 * Submenu for credits and terms. The credit button passes its prefab to the common message modal.
 * The terms button instantiates a UserTermsModal, which loads its text from the server when it
 * opens.
 */
using System;
using ToyBox;
using UnityEngine;

/// <summary>
/// ModalGeneratorを継承したModalManagerクラス
/// </summary>
public class OtherModalManager : ModalGenerator
{
    /// <summary>
    /// Links a button to the modal prefab it opens.
    /// </summary>
    [Serializable]
    public class ModalData
    {
        public UIButton button;             //生成のトリガーとなるボタン
        public GameObject modalPrefab;      //生成するモーダルのPrefab
    }

    [SerializeField]
    private ModalData creditModal = null;
    [SerializeField]
    private ModalData userTermsModal = null;

    public void Start()
    {
        creditModal.button.Initialize(new ButtonAction(ButtonEventTrigger.OnClick, OnCreditButton));
        userTermsModal.button.Initialize(new ButtonAction(ButtonEventTrigger.OnClick, OnUserTermsButton));
    }

    /// <summary>
    /// クレジットボタン
    /// </summary>
    private void OnCreditButton()
    {
        PopUpCommonMessageModal(creditModal.modalPrefab);
    }

    /// <summary>
    /// 利用規約ボタン
    /// </summary>
    private void OnUserTermsButton()
    {
        var userTerms = InstantiateModal(userTermsModal.modalPrefab) as UserTermsModal;

        userTerms.Show();
    }
}
