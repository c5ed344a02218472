/*
 * Drives one key-character button. Initialize sets the character's sprite and registers a click
 * that reports the character id and whether it is owned. It also turns the image into a silhouette
 * when the character is not owned.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 鍵キャラうわさ確認ボタンを制御するクラス
/// </summary>
public class KeyCharaRumorButton : MonoBehaviour
{

    /// <summary>
    /// 鍵キャラ画像
    /// </summary>
    [SerializeField]
    [Header("キャラ画像表示用")]
    private Image charaImage = null;

    /// <summary>
    /// ボタンのタッチ処理
    /// </summary>
    [SerializeField]
    [Header("入力検知用")]
    private ToyBox.UIButton charaButton = null;

    /// <summary>
    /// 鍵キャラ画像をシルエットにするマテリアルマテリアル
    /// </summary>
    [SerializeField]
    [Header("シルエット表示用マテリアル")]
    private Material silhouetteMaterial = null;

    /// <summary>
    /// キャラごとのタップ処理を登録
    /// </summary>
    public void Initialize( KeyCharacterInfo keyCharacterInfo, Action<int, bool> onButtonClicked)
    {

        if (keyCharacterInfo == null)
        {
            AppDebug.LogError("鍵キャラ情報が見つかりません");
            // With no info, the button gets no click action and keeps its previous sprite.
            return;
        }
        var charaId = keyCharacterInfo.CharaId;
        var isPossession = keyCharacterInfo.IsPossession;

        // The id and ownership are captured at setup, so a click reports the values from this
        // call.
        charaButton.Initialize(new ToyBox.ButtonAction(ToyBox.ButtonEventTrigger.OnClick, () => onButtonClicked(charaId, isPossession)));

        // This sprite must be set before ShowImageAsSilhouette runs, because that method copies
        // the sprite's texture into the silhouette material.
        charaImage.sprite = CharacterData.Instance.GetCharaData(charaId).DefaultSprite;

        if (!isPossession)
        {
            ShowImageAsSilhouette();
        }
    }

    /// <summary>
    /// 鍵キャラの画像をシルエットにする
    /// </summary>
    private void ShowImageAsSilhouette()
    {
        //このインスタンスのマテリアルを変更する。元のマテリアルが編集されない
        charaImage.material = Instantiate(silhouetteMaterial);
        //マテリアルにテクスチャを渡す
        charaImage.material.SetTexture("_MainTex", charaImage.sprite.texture );
    }
}
