/*
 * Drives one card in the character book list. The list code sets the card's image, either normal
 * or silhouette, and its character ID, and for characters the user does not have it also sets a
 * CreateRumorModal. A tap reads the character's master data from CharacterData by that ID. With no
 * CreateRumorModal set, the tap opens the details modal with the owned count from UserData.
 * Otherwise it opens the rumor flow, going through the ad prompt first when the character's
 * tipsAdsFlag is set. The ID must be set before the card is tapped.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 図鑑のキャラクター一覧のカード1枚を管理するクラス
/// <para/>
/// タップすると、持っているキャラは詳細を、持っていないキャラはうわさ(ヒント)を表示する。
/// </summary>
public class NodeController : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    [Header("キャラ画像表示用")]
    private Image charaImage = null;

    [SerializeField]
    [Header("キャラ詳細モーダルのプレハブ")]
    private GameObject charaDetailsModal = null;

    [SerializeField]
    [Header("うわさモーダルのプレハブ")]
    private GameObject rumorModal = null;

    [SerializeField]
    [Header("広告を見るか聞くモーダルのプレハブ")]
    private GameObject rumorInfoModal = null;

    //キャラのID(CharacterData.charaDatasの要素番号)
    private int charaId;

    //うわさモーダルを出すクラス。持っていないキャラの時だけ設定される
    private CreateRumorModal createRumorModal = null;

    /// <summary>
    /// キャラの画像を表示する
    /// </summary>
    public void SetCharaSprite(Sprite sprite)
    {
        charaImage.sprite = sprite;
        // シルエットの後に呼ばれても元の見た目に戻るよう、マテリアルを外す
        charaImage.material = null;
    }

    /// <summary>
    /// キャラの画像をシルエットで表示する
    /// </summary>
    public void SetSilhouetteCharaSprite(Sprite sprite, Material silhouetteMaterial)
    {
        charaImage.sprite = sprite;
        // The sprite stays the real one and only the material turns it into a silhouette, which
        // SetCharaSprite undoes by clearing the material.
        charaImage.material = silhouetteMaterial;
    }

    /// <summary>
    /// キャラのIDを設定する
    /// </summary>
    public void OnSetCharaID(int charaId)
    {
        this.charaId = charaId;
    }

    /// <summary>
    /// うわさモーダルを出すクラスを設定する
    /// </summary>
    public void SetCreateRumorModal(CreateRumorModal createRumorModal)
    {
        this.createRumorModal = createRumorModal;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // charaId is an index into charaDatas, so a card whose ID was never set shows character 0.
        var charaData = CharacterData.Instance.charaDatas[charaId];

        if (createRumorModal == null)
        {
            OpenCharaDetailsModal(charaData);
            return;
        }

        // ヒントが足りないキャラは空文字にして、RumorModalがプレハブの文言のままにする
        var tipsText1 = charaData.tips.Length >= 1 ? charaData.tips[0] : string.Empty;
        // Example: a character with one tip gives tipsText1 = tips[0] and tipsText2 = an empty
        // string.
        var tipsText2 = charaData.tips.Length >= 2 ? charaData.tips[1] : string.Empty;
        // 広告フラグのあるキャラだけ、広告を見るか聞いてから(RumorInfoModal)うわさを表示する
        if (charaData.tipsAdsFlag)
        {
            // Each tap makes a new prompt from the prefab, and it receives the same texts and
            // rarity that the no-ads path passes to NoAdsOpenModal.
            var infoModal = Instantiate(rumorInfoModal).GetComponent<RumorInfoModal>();
            infoModal.Initialize(createRumorModal, tipsText1, tipsText2, charaData.rarity);
            infoModal.Show();
        }
        else
        {
            createRumorModal.NoAdsOpenModal(rumorModal, tipsText1, tipsText2, charaData.rarity);
        }
    }

    /// <summary>
    /// キャラの詳細モーダルを表示する
    /// </summary>
    private void OpenCharaDetailsModal(CharacterData.CharaData charaData)
    {
        // CharaDatailsModalと同じく、キャラのIDを所持データの要素番号としても使う
        var stockNum = Singleton<UserData>.Instance.userCollectionData[charaId].chara_stock;

        var modal = Instantiate(charaDetailsModal).GetComponent<CharaDatailsModal>();
        modal.OnInitialize(charaId, charaData.charaname, stockNum.ToString(), charaData.description, charaData.DefaultSprite);
        modal.Show();
    }
}
