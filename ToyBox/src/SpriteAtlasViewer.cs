/*
 * Shows, on the Image of the same object, the sprite chosen by name from a SpriteAtlas, and
 * remembers the last name asked for.
 */
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

/// <summary>
/// SpriteAtlasの中から名前で選んだスプライトをImageに表示するクラス
/// </summary>
[RequireComponent(typeof(Image))]
public class SpriteAtlasViewer : MonoBehaviour
{
    [SerializeField]
    [Header("表示するスプライトの入ったSpriteAtlas")]
    private SpriteAtlas spriteAtlas;

    /// <summary>
    /// 今表示しているスプライトの名前(最初はインスペクターで設定した名前)
    /// </summary>
    [SerializeField]
    [Header("表示するスプライトの名前")]
    private string spriteName;

    /// <summary>
    /// 表示しているスプライトの名前のゲッターのみのプロパティ
    /// </summary>
    public string SpriteName { get { return spriteName; } }

    /// <summary>
    /// 名前のスプライトをSpriteAtlasから取り出して、同じオブジェクトのImageに表示する
    /// </summary>
    /// <param name="spriteName">スプライトの名前</param>
    public void SetSprite(string spriteName)
    {
        // The name is kept even when the atlas has no such sprite, and the inspector's name is not
        // shown until SetSprite is called.
        this.spriteName = spriteName;
        GetComponent<Image>().sprite = spriteAtlas.GetSprite(spriteName);
    }
}
