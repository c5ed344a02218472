/*
 * Creates the terms-of-use modal from its prefab, gives it the callback for its Yes button and
 * shows it.
 */
using UnityEngine;
using ToyBox;

public class TitleModalGenerator : ModalGenerator
{
    [Header("Modal"),SerializeField, Header("利用規約/同意モーダル")] GameObject userTermModal;
    //新規で利用規約/同意モーダルを生成
    public void PopUpAgreeUserTermsModal(System.Action onClickYesButton)
    {
        var modal = InstantiateModal(userTermModal) as UserTermsYesNoModal;
        modal.SetButtonCallBack(onClickYesButton);
        modal.Show();
    }
}
