/*
 * Story confirmation modal. Its yes button runs the action passed to OnInitialize, which must be
 * called before the button is pressed because the action starts out null.
 */
using System;
using ToyBox;
using UnityEngine;

/// <summary>
/// ToyBox.ModalControllerを継承したStoryModalを管理するクラス
/// </summary>
public class StoryInfoModal : ModalController
{
    [SerializeField]
    private UIButton yesButton = null;

    private Action StorySceneTransitionAction = null;
 
    private void Start()
    {
        yesButton.Initialize(new ButtonAction(ButtonEventTrigger.OnClick, OnYesButton));
    }

    private void OnYesButton()
    {
        StorySceneTransitionAction();
    }

    public void OnInitialize(Action action)
    {
        StorySceneTransitionAction = action;
    }
}
