/*
 * A paged modal that shows the images of the tutorial chosen by TutorialId. Before opening, it
 * fills the pages, reusing existing content Images and cloning contentBase for any extra pages.
 * ShowPageContent then shows only the current page, sets the next and previous buttons, and
 * reveals a tap-to-close image on the last page.
 */
using UnityEngine;
using UnityEngine.UI;
using ToyBox;

public class TutorialModal : CommonPageModal
{
    //ContentObjも連番つける用の文字列
    private const string CONTENT_NAME = "Content_";
    //表示するチュートリアルページのID
    public int TutorialId { get; set; }

    //objを複製して、必要なobjを作る
    [SerializeField, Header("このオブジェクトを複製してページを作る")]
    private Image contentBase;

    //contentParentの子供をページ数でめくってく
    [SerializeField, Header("このオブジェクトの子供にコンテンツを追加する")]
    private RectTransform contentParent;

    [SerializeField, Header("タップで閉じる")]
    UIButton tapCloseImage;

    protected override void OnBeforeOpen()
    {
        TutorialData.TutorialInfo tutorialInfo = TutorialData.Instance.GetTutorialData(TutorialId);

        // An unknown ID logs an error and hides the modal, skipping page building and the base
        // open step.
        if (tutorialInfo == null)
        {
            AppDebug.LogError("指定したチュートリアルが見つかりません");
            Hide();
            return;
        }

        for (int i = 0; i < tutorialInfo.TutorialImages.Count; i++)
        {

            Image tempContents;
            //コンテンツを切り替える際に、前ページと更新したページが一緒だったら新規作成しない
            if (Contents.Count > i)
            {
                tempContents = Contents[i] as Image;
                tempContents.sprite = tutorialInfo.TutorialImages[i];
            }
            else
            {
                tempContents = Instantiate(contentBase, contentParent);
                tempContents.sprite = tutorialInfo.TutorialImages[i];
                AddContent(tempContents);
            }

            //tempContentsの名前を「Content_ページ」にする
            tempContents.gameObject.name = CONTENT_NAME+i;
        }

        SetModalTitle(tutorialInfo.TutorialTitle, false);
        tapCloseImage.Initialize(new ButtonAction(ButtonEventTrigger.OnClick, Hide));
        // Kept hidden here so it appears only when ShowPageContent reaches the last page.
        tapCloseImage.gameObject.SetActive(false);

        base.OnBeforeOpen();
    }

    //ページのオブジェクトを管理するよ
    override protected void ShowPageContent(int page)
    {
        for (int i = 0; i < Contents.Count; i++)
        {
            Contents[i].gameObject.SetActive(i == page);
        }

        // With 3 pages, page 2 hides next and shows the close image, and page 0 hides previous.
        nextButton.IsActive = page < pageController.CurrentPageCount - 1;
        prevButton.IsActive = page > 0;

        bool isShowTapClose = page == pageController.CurrentPageCount - 1;
        tapCloseImage.gameObject.SetActive(isShowTapClose);
    }
}
