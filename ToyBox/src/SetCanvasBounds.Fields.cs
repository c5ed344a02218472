using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// SetCanvasBounds のインスペクター設定と状態。
/// </summary>
public partial class SetCanvasBounds : MonoBehaviour
{
    #region SerializeField
    /// <summary>
    /// true なら CanvasScaler の合わせ方を切り替えない
    /// </summary>
    [SerializeField, Header("CanvasScalerの切り替えを行わない")]
    private bool isIgnoreSwitchScaler;

    [SerializeField, Header("縦横比で合わせ方を切り替えるCanvasScaler")]
    private CanvasScaler targetCanvasScaler;

    /// <summary>
    /// セーフエリアに合わせるパネル
    /// </summary>
    [SerializeField, Header("セーフエリアに合わせるパネル")]
    private RectTransform panel;
    #endregion

    /// <summary>
    /// 最後に適用したセーフエリア
    /// </summary>
    private Rect lastSafeArea;
}
