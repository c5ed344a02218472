/*
 * Shows a rarity as a row of toggles lit from the lowest, which is why the list must be ordered
 * from low to high.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// レアリティを表示を見やすくするための、トグル制御クラス
/// </summary>
public class RarityToggleViewer : MonoBehaviour
{
    /// <summary>
    /// 低レアリティから
    /// </summary>
    [SerializeField]
    [Header("低レアリティから格納していくこと")]
    private List<CommonToggle> rarityToggles = null;

    //現在のレアリティ
    private int currentRarity;
    /// <summary>
    /// 初期化。現在のレアリティは0。
    /// </summary>
    private void Awake()
    {
        // Every toggle starts off, so rarity 0 shows nothing lit.
        foreach(var toggle in rarityToggles)
        {
            toggle.SetActive(false);
        }
        currentRarity = 0;
    }

    //現在のレアリティを返す
    public int CurrentRarity => currentRarity;

    /// <summary>
    /// レアリティを設定するレアリティ
    /// </summary>
    public void SetRarity( int rarity )
    {
        // The value is clamped to 0..Count, then the first currentRarity toggles are lit. With 5
        // toggles, 3 lights toggles 0 to 2, 7 lights all 5, and -1 lights none.
        currentRarity = Mathf.Clamp(rarity, 0, rarityToggles.Count);

        for(int i = 0; i < rarityToggles.Count; i++)
        {
            var toggle = rarityToggles[i];
            toggle.SetActive(i < currentRarity);
        }
    }
}
