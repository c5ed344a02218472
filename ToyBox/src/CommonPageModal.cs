/*
 * Pages through a list of Graphic contents one at a time, with next and previous buttons and a
 * CommonPageController indicator kept at the same count. OnBeforeOpen wires the buttons, syncs the
 * count and shows defaultPage. Each button press moves the controller's focus, which clamps it,
 * and then shows the page the controller reports. ShowPageContent decides which content is visible
 * and which buttons are active, and fires the last-page callback.
 */
using System.Collections.Generic;
using ToyBox;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 簡易的なページ送りを実装するためのモーダル<para/>
/// 使用する場合は、CommonPageModalを継承したモーダルを使用してください
/// </summary>
public class CommonPageModal : CommonMessageModal
{
    /// <summary>
    /// ページ要素としてモーダルに表示させたいオブジェクトをここに格納する<para/>
    /// CommonMessageModalのメンバー変数である、titleやmainTextもここに登録してください
    /// </summary>
    protected List<Graphic> Contents
    {
        get => contents;
    }

    [SerializeField, Header("次へ進むボタン")]
    protected PageButtonInfo nextButton;

    [SerializeField, Header("前に戻るボタン")]
    protected PageButtonInfo prevButton;

    [SerializeField, Header("ページ表示機能")]
    protected CommonPageController pageController;

    [SerializeField, Header("デフォルトで表示するページ")]
    protected int defaultPage;

    [SerializeField, Header("ページの要素")]
    List<Graphic> contents;

    /// <summary>
    /// Invoked from ShowPageContent whenever the last page is shown, including when the modal opens
    /// on it or has only one page; it may stay null.
    /// </summary>
    System.Action onLastPageShowed;

    protected override void OnBeforeOpen()
    {
        nextButton.PageButton.Initialize(new ButtonAction(ButtonEventTrigger.OnClick, ShowNext));
        prevButton.PageButton.Initialize(new ButtonAction(ButtonEventTrigger.OnClick, ShowPrev));

        // The count is synced before a page is shown because the button states are computed
        // against the controller's page count. An empty list leaves the controller's count
        // unchanged, since counts below 1 are ignored there.
        pageController.SetPageCount(contents.Count);
        ShowPageContent(defaultPage);
    }

    /// <summary>
    /// 次のページに進むボタンが押された際に呼ばれる関数
    /// </summary>
    protected virtual void ShowNext()
    {
        // With enableHideButton off, a disabled button is only recoloured and can still be
        // clicked, so this check stops paging past the last page.
        if (!nextButton.IsActive)
        {
            return;
        }

        // The property setter clamps the value, and the clamped value is read back to pick the
        // content.
        pageController.CurrentFocusPage++;
        ShowPageContent(pageController.CurrentFocusPage);
    }

    /// <summary>
    /// 前のページに戻るボタンが押された際に呼ばれる関数
    /// </summary>
    protected virtual void ShowPrev()
    {
        if (!prevButton.IsActive)
        {
            return;
        }

        pageController.CurrentFocusPage--;
        ShowPageContent(pageController.CurrentFocusPage);
    }

    /// <summary>
    /// 表示するページを選択した際に呼ばれる関数
    /// </summary>
    protected virtual void ShowPageContent(int page)
    {
        // Only the content at index page is active; a page outside the list leaves every content
        // hidden.
        for (int i = 0; i < contents.Count; i++)
        {
            contents[i].gameObject.SetActive(i == page);
        }

        // With 3 pages, page 0 enables only next, page 1 enables both, and page 2 enables only
        // previous and runs the callback.
        nextButton.IsActive = page < pageController.CurrentPageCount - 1;
        prevButton.IsActive = page > 0;

        if (page == pageController.CurrentPageCount - 1)
        {
            if (onLastPageShowed != null)
            {
                onLastPageShowed();
            }
        }
    }

    /// <summary>
    /// ページ総数を増やす。
    /// <para/>
    /// Contentsに対象のGraphicは追加されますが、実体はズーム再生前の共通親となるParent下に追加してください
    /// </summary>
    /// <param name="content">対象のGraphic</param>
    public virtual void AddContent(Graphic content)
    {
        // Resyncs the indicator count after each change so it keeps matching contents.
        contents.Push(content);
        pageController.SetPageCount(contents.Count);
    }

    /// <summary>
    /// ページ総数を減らす。また、対応したページ要素の参照も切る（実体の削除はここではしない）
    /// </summary>
    public virtual void RemoveContent()
    {
        contents.Pop();
        pageController.SetPageCount(contents.Count);
    }

    /// <summary>
    /// 最後のページが表示された時に呼ばれるコールバック
    /// </summary>
    public void SetLastPageCallBack(System.Action onLastPageShowed)
    {
        this.onLastPageShowed = onLastPageShowed;
    }

    [System.Serializable]
    protected class PageButtonInfo
    {
        [SerializeField, Header("使用するボタン")]
        UIButton button;

        [SerializeField, Header("ボタン表示用のImage")]
        Image buttonImage;

        [SerializeField, Header("ボタンが有効かどうか")]
        bool isActive;

        [SerializeField, Header("ボタン無効時に非表示にするかどうか")]
        bool enableHideButton;

        [SerializeField, Header("ボタン有効時の色")]
        Color onEnabledColor = Color.white;

        [SerializeField, Header("ボタン無効時の色")]
        Color onDisabledColor = Color.grey;

        public UIButton PageButton
        {
            get => button;
        }

        /// <summary>
        /// Either hides the button image's GameObject or swaps its colour, depending on
        /// enableHideButton. In both cases isActive is stored for the click guards.
        /// </summary>
        public bool IsActive
        {
            get => isActive;
            set
            {
                isActive = value;
                if (enableHideButton)
                {
                    buttonImage.gameObject.SetActive(isActive);
                }
                else
                {
                    buttonImage.color = isActive ? onEnabledColor : onDisabledColor;
                }
            }
        }
    }
}
