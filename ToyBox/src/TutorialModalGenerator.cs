/*
 * Creates a tutorial modal from its prefab, sets which tutorial it shows and opens it, passing
 * onFinished to Show. One overload takes a numeric ID; the other takes a TutorialPhase, whose enum
 * value is used as the ID.
 */
using ToyBox;
using UnityEngine;
using System;

public class TutorialModalGenerator : ModalGenerator
{
    //新規でチュートリアルモーダルを生成
    [SerializeField, Header("チュートリアル表示用モーダル")]
    GameObject tutorialModal;
    public void PopUpTutorialModal( int tutorialId , Action onFinished = null)
    {
        var modal = InstantiateModal( tutorialModal ) as TutorialModal;
        modal.TutorialId = tutorialId;
        modal.Show(onFinished);
    }

    public void PopUpTutorialModal(TutorialData.TutorialPhase tutorialPhase, Action onFinished = null)
    {
        var modal = InstantiateModal(tutorialModal) as TutorialModal;
        modal.TutorialId = (int)tutorialPhase;
        modal.Show(onFinished);
    }

}
