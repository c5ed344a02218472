/*
 * Clicking compButton instantiates the compModal prefab as a CompModal and shows it.
 */
using ToyBox;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ModalGeneratorを継承したModalManagerクラス
/// </summary>
public class CreateCompModal : ModalGenerator
{
    [SerializeField]
    private UIButton compButton = null;
    [SerializeField]
    private GameObject compModal = null;

    private void Start()
    {
        compButton.Initialize(new ButtonAction(ButtonEventTrigger.OnClick, OnOpenModal));
    }

    //ボタンを押された時のコールバック
    private void OnOpenModal()
    {
        var modal = InstantiateModal(compModal) as CompModal;

        modal.Show();
    }
}
