/*
 * Holds the editable list of character records and serves them through a lazily loaded shared
 * instance. The first read of Instance loads the asset from Resources, then Initialize fills each
 * record's DefaultSprite from the atlas, and GetCharaData looks records up by id afterwards.
 */
using System;
using UnityEngine;
using UnityEngine.U2D;

[CreateAssetMenu(menuName = "ScriptableObject/Create CharacterData", fileName = "CharacterData")]
public class CharacterData : ScriptableObject
{
    [SerializeField, Header("SpriteAtlas(※編集禁止)")]
    private SpriteAtlas defaultCharaSpriteAtlas;

    [SerializeField, Header("[Size]でデータの個数を増減")]
    public CharaData[] charaDatas;

    private static CharacterData _instance;
    public static CharacterData Instance
    {
        get
        {
            // If loading fails, _instance stays null, so each later read tries the load again and
            // logs the error again.
            if (_instance == null)
            {
                _instance = Resources.Load<CharacterData>("Common/Data/CharacterData");
                if (_instance == null) Debug.LogError("Common/Data/CharacterData not found");
                else _instance.Initialize();
            }

            return _instance;
        }
    }

    private void Initialize()
    {
        foreach (var charaData in charaDatas)
        {
            // The sprite name is built from the id, so a charaId of 12 reads the sprite
            // "chara_12".
            charaData.DefaultSprite = defaultCharaSpriteAtlas.GetSprite("chara_" + charaData.charaId);
        }
    }

    [Serializable]
    public class CharaData
    {
        [Header("キャラの名前(※重複禁止)")]
        public string charaname;
        [Header("キャラのID(※重複禁止)")]
        public int charaId;
        [Header("キャラのレアリティ(0 - 3)")]
        public int rarity;
        [Header("キャラの説明文")]
        [Multiline]
        public string description;
        [Header("キャラクターのヒントの有無")]
        public bool tipsAdsFlag;
        [Header("キャラクター出現ヒント")]
        [Multiline]
        public string[] tips;
        [Header("出現するステージの番号(1 - 4)")]
        public int stageNum;

        public Sprite DefaultSprite { get; set; }
    }
    
    public CharaData GetCharaData(int charaId)
    {
        // Returns the first record with a matching id, or null when none matches.
        return Array.Find(charaDatas, a => a.charaId == charaId);

    }
}
