/*
 * Holds optional title and body Text components for a modal and writes strings into them. Both
 * setters skip silently when their Text is unassigned. They can also resize the Text's rect to the
 * text's preferred size so that the box fits its content.
 */
using ToyBox;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 簡易的なメッセージを表示するシンプルなモーダル。<para/>
/// 簡単なお知らせ等を表示するなら、このクラスをベースにして機能を追加するのが簡単かも。<para/>
/// Title、Message共にTextがInspector上で指定されていなくても処理は動作する。
/// </summary>
public class CommonMessageModal : ModalController
{
    [SerializeField, Header("タイトル表示用のテキスト")]
    Text title;

    [SerializeField, Header("本文表示用")]
    Text mainText;

    /// <summary>
    /// モーダルのタイトルのテキスト。
    /// <para/>
    /// 再生前に呼んでも動作しないので注意。
    /// <para/>
    /// モーダルに表示させたい文言は、再生時に呼ばれるUnity標準機能あるいは、ToyBoxのWindowController機能の
    /// <para/>
    /// パラメーター受け渡しコマンドを使用してどうぞ。
    /// </summary>
    public Text TitleText
    {
        get { return title; }
    }

    /// <summary>
    /// モーダルの本文のテキスト。
    /// <para/>
    /// 再生前に呼んでも動作しないので注意。
    /// <para/>
    /// モーダルに表示させたい文言は、再生時に呼ばれるUnity標準機能あるいは、ToyBoxのWindowController機能の
    /// <para/>
    /// パラメーター受け渡しコマンドを使用してどうぞ。
    /// </summary>
    public Text MainText
    {
        get { return mainText; }
    }

    /// <summary>
    /// モーダルのタイトルを設定する。
    /// </summary>
    /// <param name="modalTitle">セットしたい文字列。</param>
    /// <param name="enablePreferredSize">タイトルサイズをテキストサイズで調整するかどうか。</param>
    public void SetModalTitle(string modalTitle, bool enablePreferredSize = false)
    {
        // An unassigned Text is allowed, so the call does nothing instead of touching a null
        // reference.
        if (title == null)
        {
            return;
        }

        title.text = modalTitle;
        if (enablePreferredSize)
        {
            // Reads the preferred size of the text just assigned, so it has to come after setting
            // the text; without the flag the rect keeps its layout size.
            title.rectTransform.sizeDelta = new Vector2(title.preferredWidth, title.preferredHeight);
        }
    }

    /// <summary>
    /// モーダルのメッセージを設定する
    /// </summary>
    /// <param name="messagae">セットしたい文字列</param>
    /// <param name="enablePreferredSize">本文サイズをテキストサイズで調整するかどうか</param>
    public void SetModalMessage(string messagae, bool enablePreferredSize = false)
    {
        if (mainText == null)
        {
            return;
        }

        mainText.text = messagae;
        if (enablePreferredSize)
        {
            // Same sizing as the title: the rect takes the preferred width and height of the new
            // message.
            mainText.rectTransform.sizeDelta = new Vector2(mainText.preferredWidth, mainText.preferredHeight);
        }
    }
}
