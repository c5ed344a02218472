/*
 * Shows owned characters on the title screen. A serialisable table maps character IDs to Image
 * slots, and ChangeCharacterActive fills and turns on the slot for each owned ID.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ToyBox;

/// <summary>
/// CharacterTableを編集
/// 引数:アクティベートする画像Map
/// 返し:Void
/// 概要:タイトル画面で所持キャラの画像を表示する
/// </summary>
[System.Serializable] public class CharacterTable : DictionaryBase<int, Image, TitleCharacterPair> { }

//シリアライズ可能にしないとTableを認識してくれない
[System.Serializable] public class TitleCharacterPair : KeyAndValue<int, Image> { public TitleCharacterPair(int key, Image value) : base(key, value) { } }

public class TitleCharacterController : MonoBehaviour
{
    //キャラ配置するための表
    [SerializeField,Header("キャラ配置用Imageの一覧(ID:Image)")] CharacterTable charactarTable;

    /// <summary>
    /// 画像を上に表示するキャラを判定し、上に表示する
    /// </summary>
    public void ChangeCharacterActive(List<int> possessionCharaId)
    {
        int listLength = possessionCharaId.Count;
        for (int i = 0; i < listLength; i++)
        {
            // Only the last two digits pick the slot, so 1203 and 203 both become 3.
            int characterId = possessionCharaId[i] % 100;
            // The reduced ID keys both this table and CharacterData's list; slots for IDs not in
            // the list keep their current state.
            Image characterImage = charactarTable.Dictionary[characterId];
            characterImage.sprite = CharacterData.Instance.charaDatas[characterId].DefaultSprite;
            characterImage.gameObject.SetActive(true);
        }
    }
}
