using UnityEngine;

/// <summary>
/// Textの文字間隔(カーニング)の設定。文字ごとにフォントサイズ×KerningRateだけ間隔を空ける
/// <para/>
/// ConditionModalはこの値で文字列の幅を見積もる。
/// </summary>
public class TextKerning : MonoBehaviour
{
    [SerializeField]
    [Header("フォントサイズに対する文字間隔の割合")]
    private float kerningRate = 0f;

    /// <summary>
    /// 文字間隔の割合のゲッターのみのプロパティ
    /// </summary>
    public float KerningRate { get { return kerningRate; } }
}
