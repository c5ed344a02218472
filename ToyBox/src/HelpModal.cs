/*
 * Fills the title, message and image from topicInfo when the modal opens, using the base class's
 * setters for the text.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ヘルプを表示するためのモーダル<br/>
/// シンプルな構成をしているので、<see cref="CommonMessageModal"/>から継承している
/// </summary>
public class HelpModal : CommonMessageModal
{
    [SerializeField, Header("ヘルプ表示用の画像")]
    Image helpImage;

    /// <summary>
    /// ヘルプトピックのデータを渡してくだされ
    /// </summary>
    public HelpTopicData.HelpTopicInfo topicInfo { get; set; }

    /// <summary>
    /// topicInfo is read without a null check, so it has to be assigned before the modal opens.
    /// </summary>
    protected override void OnBeforeOpen()
    {
        SetModalTitle(topicInfo.Title);
        SetModalMessage(topicInfo.Description);
        SetModalImage(topicInfo.TopicSprite);
    }

    /// <summary>
    /// ヘルプ欄に載せる画像を設定する
    /// </summary>
    protected void SetModalImage(Sprite sprite)
    {
        // The image is optional, like the base class's Text fields.
        if (helpImage != null)
        {
            helpImage.sprite = topicInfo.TopicSprite;
            helpImage.SetNativeSize();
        }
    }
}
