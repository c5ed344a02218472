/*
 * Shows one character's details in a modal and lets the user preview its smallest and largest
 * size. OnInitialize fills in the name, room, stock count, description, sprite and rarity for a
 * character ID and resets the size view to the neutral state. The two size buttons, wired in
 * Start, then step a three-state selector (Average, Big, Small). The selector sets the size label,
 * the image's square side and which button looks selected. User collection data supplies the
 * sizes, and character data supplies the stage and rarity.
 */
using UnityEngine;
using ToyBox;
using UnityEngine.UI;
public class CharaDatailsModal : ModalController
{
    /// <summary>
    /// 図鑑ボタンで選んだキャラのID
    /// </summary>
    int charaID = default;

    [SerializeField] Text charaName = default;

    [SerializeField] Text charaSize = default;

    [SerializeField] Text roomName = default;

    [SerializeField] Text charaStockNum = default;

    [SerializeField] RarityToggleViewer rarityViewer;

    /// <summary>
    /// キャラの説明
    /// </summary>
    [SerializeField] Text charaDescription = default;

    /// <summary>
    /// キャラの大きさを表示するImage
    /// </summary>
    [SerializeField] Image charaImage = default;

    /// <summary>
    /// 大きいサイズボタン
    /// </summary>
    [SerializeField] ButtonData bigSizeButton = default;
    [SerializeField] Text bigSizeButtonText = default;

    /// <summary>
    /// 小さいサイズボタン
    /// </summary>
    [SerializeField] ButtonData smallSizeButton = default;
    [SerializeField] Text smallSizeButtonText = default;

    /// <summary>
    /// 初期のイメージの大きさ
    /// </summary>
    readonly Vector2 defaultSize = new Vector2(256f, 256f);

    /// <summary>
    /// 現在押されているボタン
    /// </summary>
    SizeButtonNum nowSizeButtonNum = default;

    /// <summary>
    /// 初期値の時の色
    /// </summary>
    readonly Color activeColor = new Color(1f, 1f, 1f, 1f);

    /// <summary>
    /// 選ばれていない時の色
    /// </summary>
    readonly Color inactiveColor = new Color(0.7f, 0.7f, 0.7f, 1f);

    /// <summary>
    /// Handlers are attached once here; OnInitialize does not rewire them and only resets the state
    /// they read.
    /// </summary>
    private void Start()
    {
        bigSizeButton.button.Initialize(new ButtonAction(ButtonEventTrigger.OnClick, OnBigSizeButton));
        smallSizeButton.button.Initialize(new ButtonAction(ButtonEventTrigger.OnClick, OnSmallSizeButton));
    }

    /// <summary>
    /// Modal表示時にname,size,description,spriteの初期化を行います
    /// </summary>
    /// <param name="id">キャラのid</param>
    /// <param name="name">キャラの名前</param>
    /// <param name="stockNum">キャラを何体所持しているか</param>
    /// <param name="description">キャラの説明</param>
    /// <param name="charaSprite">キャラのイメージ</param>
    public void OnInitialize(int id, string name, string stockNum, string description, Sprite charaSprite)
    {
        charaID = id;
        charaName.text = name;
        // Clears the size text and puts the size state, image size and button colours back to
        // their defaults.
        charaSize.text = string.Empty;
        nowSizeButtonNum = SizeButtonNum.Average;
        charaImage.rectTransform.sizeDelta = defaultSize;
        ButtonColorChange(activeColor, activeColor);
        // The room is found through the stageNum stored on the character's data and then the
        // StageName of that stage's entry in the stage table.
        roomName.text = ScriptableObjectBase<GameStageData>.Instance.GetStageInfo(CharacterData.Instance.charaDatas[id].stageNum).StageName;

        charaStockNum.text = stockNum;
        charaDescription.text = description;
        charaImage.sprite = charaSprite;

        // charaID was just set to id, so this reads the same character entry as the room lookup
        // above.
        rarityViewer.SetRarity(CharacterData.Instance.charaDatas[charaID].rarity);
    }

    /// <summary>
    /// 大きいサイズボタンが押された時の事
    /// </summary>
    void OnBigSizeButton()
    {
        float imageValue = default;
        // From Average or Small this switches to Big, and from Big it toggles back to Average. The
        // Small case repeats the Average case's work, so a change to one belongs in both.
        switch (nowSizeButtonNum)
        {
            case SizeButtonNum.Average:

                //サイズを大きいサイズに変更
                charaSize.text = Singleton<UserData>.Instance.userCollectionData[charaID].max_size.ToString() + "mm";

                //色変更
                ButtonColorChange(activeColor, inactiveColor);

                nowSizeButtonNum = SizeButtonNum.Big;

                // Maps the size in millimetres to a pixel side: the fraction of CHARACTER_MAX_SIZE
                // scales CHARACTER_MAX_TEXTURE_SIZE, and CHARACTER_MIN_TEXTURE_SIZE is added on
                // top. A size of half the maximum gives half the maximum texture size plus the
                // minimum. The float cast makes the division fractional rather than truncated.
                imageValue = Define.CHARACTER_MAX_TEXTURE_SIZE * ((float)Singleton<UserData>.Instance.userCollectionData[charaID].max_size / Define.CHARACTER_MAX_SIZE) + Define.CHARACTER_MIN_TEXTURE_SIZE;
                charaImage.rectTransform.sizeDelta = new Vector2(imageValue, imageValue);
                break;

            case SizeButtonNum.Big:

                // Clearing the label marks the neutral state, matching what OnInitialize shows.
                charaSize.text = string.Empty;

                //色変更
                ButtonColorChange(activeColor, activeColor);

                nowSizeButtonNum = SizeButtonNum.Average;

                charaImage.rectTransform.sizeDelta = defaultSize;
                break;

            case SizeButtonNum.Small:

                charaSize.text = Singleton<UserData>.Instance.userCollectionData[charaID].max_size.ToString() + "mm";

                //色変更
                ButtonColorChange(activeColor, inactiveColor);

                nowSizeButtonNum = SizeButtonNum.Big;

                imageValue = Define.CHARACTER_MAX_TEXTURE_SIZE * ((float)Singleton<UserData>.Instance.userCollectionData[charaID].max_size / Define.CHARACTER_MAX_SIZE) + Define.CHARACTER_MIN_TEXTURE_SIZE;

                charaImage.rectTransform.sizeDelta = new Vector2(imageValue, imageValue);
                break;
        }
    }

    /// <summary>
    /// 小さいサイズボタンが押された時の事
    /// </summary>
    void OnSmallSizeButton()
    {
        float imageValue = default;

        // Mirrors OnBigSizeButton: Average or Big switches to Small using min_size, and Small
        // returns to Average.
        switch (nowSizeButtonNum)
        {
            case SizeButtonNum.Average:

                //サイズを小さいサイズに変更
                charaSize.text = Singleton<UserData>.Instance.userCollectionData[charaID].min_size.ToString() + "mm";

                //色変更
                ButtonColorChange(inactiveColor, activeColor);

                nowSizeButtonNum = SizeButtonNum.Small;

                imageValue = Define.CHARACTER_MAX_TEXTURE_SIZE * ((float)Singleton<UserData>.Instance.userCollectionData[charaID].min_size / Define.CHARACTER_MAX_SIZE) + Define.CHARACTER_MIN_TEXTURE_SIZE;

                charaImage.rectTransform.sizeDelta = new Vector2(imageValue, imageValue);
                break;

            case SizeButtonNum.Big:

                charaSize.text = Singleton<UserData>.Instance.userCollectionData[charaID].min_size.ToString() + "mm";

                //色変更
                ButtonColorChange(inactiveColor, activeColor);

                nowSizeButtonNum = SizeButtonNum.Small;
                imageValue = Define.CHARACTER_MAX_TEXTURE_SIZE * ((float)Singleton<UserData>.Instance.userCollectionData[charaID].min_size / Define.CHARACTER_MAX_SIZE) + Define.CHARACTER_MIN_TEXTURE_SIZE;
                charaImage.rectTransform.sizeDelta = new Vector2(imageValue, imageValue);
                break;

            case SizeButtonNum.Small:

                charaSize.text = string.Empty;

                //色変更
                ButtonColorChange(activeColor, activeColor);

                nowSizeButtonNum = SizeButtonNum.Average;

                charaImage.rectTransform.sizeDelta = defaultSize;
                break;
        }
    }

    /// <summary>
    /// 大きいサイズボタンが小さいサイズボタンの色変更
    /// </summary>
    /// <param name="bigSizeButtonColor">大きいサイズボタンの色</param>
    /// <param name="smallSizeButtonColor">小さいサイズボタンの色</param>
    void ButtonColorChange(Color bigSizeButtonColor, Color smallSizeButtonColor)
    {
        // The selected button keeps activeColor and the other is dimmed to inactiveColor; in
        // Average both stay active. Each button's image and label are tinted together.
        bigSizeButton.buttonImage.color = bigSizeButtonColor;
        bigSizeButtonText.color = bigSizeButtonColor;

        smallSizeButton.buttonImage.color = smallSizeButtonColor;
        smallSizeButtonText.color = smallSizeButtonColor;
    }

    /// <summary>
    /// Which size is being previewed; Average is the enum's default value, matching the state
    /// OnInitialize sets.
    /// </summary>
    private enum SizeButtonNum
    {
        Average,
        Big,
        Small
    }

    /// <summary>
    /// Pairs a button with the Image that ButtonColorChange tints; serializable so that both can be
    /// assigned in the Inspector.
    /// </summary>
    [System.Serializable]
    public class ButtonData
    {
        public UIButton button;
        public Image buttonImage;
    }

}
