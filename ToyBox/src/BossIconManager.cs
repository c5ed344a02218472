/*
 * Swaps the boss icon on the enemy meter for the sprite named for the given room, looked up by
 * name in a sprite atlas.
 */
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

/// <summary>
/// 敵メーターのボスのアイコンを部屋のボスに変えるクラス
/// </summary>
public class BossIconManager : MonoBehaviour
{
    [SerializeField]
    [Header("ボスのアイコン表示用")]
    private Image bossImage;

    [SerializeField]
    private SpriteAtlas bossSpriteAtlas;

    /// <summary>
    /// 部屋ごとのボスのスプライト名(部屋ID 1 が要素 0)
    /// </summary>
    [SerializeField]
    private string[] bossSpriteNames;

    /// <summary>
    /// 部屋のボスのアイコンに変える
    /// </summary>
    /// <param name="roomId">部屋ID(1から)</param>
    public void ChangeBossImage(int roomId)
    {
        // roomId 1 reads bossSpriteNames[0], so roomId must be 1 or more and no larger than the
        // array length.
        bossImage.sprite = bossSpriteAtlas.GetSprite(bossSpriteNames[roomId - 1]);
    }
}
