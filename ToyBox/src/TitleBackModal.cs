/*
 * Title-return confirmation modal. Its yes button runs the action given to OnInitialize, which
 * MenuModalManager uses to start the switch to the title scene. OnInitialize must be called before
 * the click.
 */
using System;
using ToyBox;
using UnityEngine;

/// <summary>
/// ToyBox.ModalControllerを継承したTitleBackModalを管理するクラス
/// </summary>
public class TitleBackModal : ModalController
{
    private SearchGameSceneController searchGameSceneController = null;
    [SerializeField]
    private UIButton yesButton = null;
    private Action titleSceneTransitionAction = null;

    private void Start()
    {
        yesButton.Initialize(new ButtonAction(ButtonEventTrigger.OnClick, OnYesButton));
    }

    /// <summary>
    /// はいボタン
    /// </summary>
    private void OnYesButton()
    {
        titleSceneTransitionAction();
    }

    public void OnInitialize(Action action)
    {
        titleSceneTransitionAction = action;
    }
}
