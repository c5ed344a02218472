/*
 * Shows a condition's image and name in a modal. On open it looks up the ConditionId set
 * beforehand in the condition table. If no entry is found, the modal keeps whatever it showed
 * before.
 */
using ToyBox;
using UnityEngine;
using UnityEngine.UI;

public class ConditionModal : ModalController
{
    [SerializeField, Header("状態の画像表示用")]
    Image conditionImage;

    [SerializeField, Header("状態名のテキスト表示用")]
    Text conditionText;

    [SerializeField, Header("カーニング機能")]
    TextKerning textKerning;

    public int ConditionId
    {
        get;
        set;
    }

    protected override void OnBeforeOpen()
    {
        var conditonInfo = ScriptableObjectBase<ConditionData>.Instance.GetConditionInfo(ConditionId);

        if (conditonInfo == null)
        {
            return;
        }

        SetConditionSprite(conditonInfo.DefaultSprite);
        SetConditionDescription(conditonInfo.Description);
    }

    /// <summary>
    /// 状態の画像を設定する
    /// </summary>
    public void SetConditionSprite(Sprite sprite)
    {
        conditionImage.sprite = sprite;
        // Resizes the Image to the sprite's own pixel size.
        conditionImage.SetNativeSize();
    }

    /// <summary>
    /// 状態名を設定する
    /// </summary>
    public void SetConditionDescription(string description)
    {
        conditionText.text = description;
        var heightSize = conditionText.rectTransform.sizeDelta.y;
        // Estimates the width as one font-size unit per character, widened by KerningRate when
        // kerning is assigned. Font size 20, rate 0.1 and 5 characters give (20 + 2) × 5 = 110, or
        // 100 without kerning; the height is kept.
        var widthSize = textKerning != null
                            ? (conditionText.fontSize + conditionText.fontSize * textKerning.KerningRate) *
                              description.Length
                            : conditionText.fontSize * description.Length;
        conditionText.rectTransform.sizeDelta = new Vector2(widthSize, heightSize);
        // Re-centres the text after the resize.
        conditionText.rectTransform.anchoredPosition = Vector2.zero;
    }
}
