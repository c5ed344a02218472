/*
 * Memories menu with two buttons. Collection asks the search-game scene controller to switch to
 * the collection scene, and story runs the action passed to OnInitialize. Both targets are null
 * until OnInitialize runs, so it must be called before either button is pressed.
 */
using System;
using ToyBox;
using UnityEngine;

/// <summary>
/// ToyBox.ModalControllerを継承したメモリーモーダルを管理するクラス
/// </summary>
public class MemoriesModal : ModalController
{
    private SearchGameSceneController searchGameSceneController = null;

    [SerializeField]
    private GameObject storyInfoModal = null;
    [SerializeField]
    private UIButton collectionButton = null;
    [SerializeField]
    private UIButton storyButton = null;
    private Action openStoryInfoModal = null;

    /// <summary>
    /// 初期化
    /// </summary>
    private void Start()
    {
        collectionButton.Initialize(new ButtonAction(ButtonEventTrigger.OnClick, OnCollectionButton));
        storyButton.Initialize(new ButtonAction(ButtonEventTrigger.OnClick, OnStoryButton));
    }

    /// <summary>
    /// コレクションボタン
    /// </summary>
    private void OnCollectionButton()
    {
        searchGameSceneController.OnCollectionSceneTransition();
    }

    /// <summary>
    /// ストーリーボタン
    /// </summary>
    public void OnStoryButton()
    {
        // MenuModalManager passes its OpenStoryInfoModal here, so this opens the story
        // confirmation modal.
        openStoryInfoModal();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void OnInitialize(SearchGameSceneController searchGameSceneController, Action action)
    {
        this.searchGameSceneController = searchGameSceneController;
        openStoryInfoModal = action;
    }
}
