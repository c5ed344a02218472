/*
 * Keeps a row of CommonToggle page indicators, one per page, and marks the focused page. The
 * Inspector toggle serves both as the template and as the first indicator. SetPageCount clones or
 * removes copies to reach the requested count and then re-clamps the focus, which switches on only
 * the focused toggle.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 簡易的なページ送りを実装するためのスクリプト<para/>
/// このスクリプトをCommonPageModalと同じGOに組み込むかCommonPageModalのInspector欄でアタッチしてください
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class CommonPageController : MonoBehaviour
{
    const string TOGGLE_NAME = "Toggle_";

    [SerializeField, Header("使用するトグル")]
    CommonToggle toggeImage;

    int currentFocusPage;

    List<CommonToggle> toggles;
    List<CommonToggle> Toggles
    {
        get
        {
            // Lazy creation seeds the list with the template, so CurrentPageCount starts at 1, and
            // SetPageCount never takes it below 1.
            if (toggles == null)
            {
                toggles = new List<CommonToggle>();
                toggles.Push(toggeImage);
            }
            return toggles;
        }
    }

    /// <summary>
    /// 現在に表示しているページ数
    /// </summary>
    public int CurrentFocusPage
    {
        get => currentFocusPage;
        set => SetFocusCount(value);
    }

    /// <summary>
    /// 現在のページ総数
    /// </summary>
    public int CurrentPageCount
    {
        get => Toggles.Count;
    }

    /// <summary>
    /// ページ総数を設定する
    /// </summary>
    /// <param name="pageCount">設定したい総数(1未満を入れても何もしません)</param>
    public void SetPageCount(int pageCount)
    {
        if (pageCount == CurrentPageCount)
        {
            return;
        }

        if (pageCount <= 0)
        {
            return;
        }

        if (pageCount > Toggles.Count)
        {
            AddPageToggle(pageCount);
        }
        else
        {
            RemovePageToggle(pageCount);
        }

        // Re-clamps after a resize so that the focus stays in range; for example, focus 4 with the
        // count cut to 3 becomes 2. Going through the property also refreshes every toggle.
        CurrentFocusPage = Mathf.Clamp(currentFocusPage, 0, CurrentPageCount - 1);
    }

    /// <summary>
    /// ページ総数を増やす
    /// </summary>
    /// <param name="pageCount">設定したい総数</param>
    private void AddPageToggle(int pageCount)
    {
        for (var i = CurrentPageCount; i < pageCount; i++)
        {
            var toggleObj = Instantiate(toggeImage, transform);
            // Clones are named by index, so growing from 1 to 3 pages adds Toggle_1 and Toggle_2.
            toggleObj.gameObject.name = TOGGLE_NAME + i;
            Toggles.Push(toggleObj);
        }
    }

    /// <summary>
    /// ページ総数を減らす
    /// </summary>
    /// <param name="pageCount">設定したい総数</param>
    private void RemovePageToggle(int pageCount)
    {
        // Runs CurrentPageCount minus pageCount times and destroys the GameObject of each toggle
        // taken off the list.
        for (int i = CurrentPageCount; i > pageCount; i--)
        {
            Destroy(Toggles.Pop().gameObject);
        }
    }

    /// <summary>
    /// 現在何ページ目に表示しているか設定する（通常は自動的に判定するので呼ぶ必要はありません）
    /// </summary>
    /// <param name="pageNumber">表示したいページ数</param>
    public void SetFocusCount(int pageNumber)
    {
        // Out-of-range numbers are clamped; for example, -1 becomes 0, and 7 with 3 pages becomes
        // 2.
        pageNumber = Mathf.Clamp(pageNumber, 0, CurrentPageCount - 1);
        currentFocusPage = pageNumber;
        for (var i = 0; i < CurrentPageCount; i++)
        {
            Toggles[i].SetActive(i == currentFocusPage);
        }
    }
}
