/*
 * Pulls a UI character toward its parent's local origin as the hide meter drops. Start stores the
 * character's initial distance from the origin. Each Move call steps it up to MOVE_SPEED units
 * closer, but only while its distance ratio exceeds the meter rate plus MOVE_CORRECTION_VALUE;
 * otherwise it stays where it is.
 */
using UnityEngine;

/// <summary>
/// HideModeの生き物の動き方を決めるクラス
/// </summary>
public class HideModeCharaController : MonoBehaviour
{
    [SerializeField]
    private RectTransform charaRectTransform;
    //目的の距離
    private float targetDistance;
    //動きの速さ
    private const float MOVE_SPEED = 15;
    //目的の距離との差がこの値になったら反応する
    private const float MOVE_CORRECTION_VALUE = 0.2f;

    void Start()
    {
        // Captured once, so every later ratio compares against the starting layout position.
        targetDistance = Vector3.Distance(charaRectTransform.localPosition, Vector3.zero);
    }

    /// <summary>
    /// 残りメーター割合に合わせて中心へ動かす
    /// </summary>
    /// <param name="merterRate"></param>
    public void Move(float merterRate)
    {
        //現時点の距離を求める
        float nowDistance = Vector3.Distance(charaRectTransform.localPosition, Vector3.zero);

        //現時点の距離と目的の距離との割合が 残りメーター割合 より小さいまたは同じ　なら動かさない

        //メーターがどれだけ減っていてもぼちぼち入ってるなと実感させつつ
        //ループ防止の為に、一定量止まると固定して、終了する

        if (nowDistance / targetDistance <= merterRate + MOVE_CORRECTION_VALUE)
        {
            // A maximum step of 0 leaves the position unchanged. For example, at a meter rate of
            // 0.5, a distance ratio of 0.6 is within 0.7 and holds still, while 0.8 moves 15 units
            // this frame.
            charaRectTransform.localPosition = Vector3.MoveTowards(
            charaRectTransform.localPosition,
            Vector3.zero,
            0);
        }
        else
        {
            //MoveTowardsは、現在地から目的地に一回の呼び出しでどこまで動くか
            charaRectTransform.localPosition = Vector3.MoveTowards(
                charaRectTransform.localPosition,
                Vector3.zero, MOVE_SPEED);
        }
    }
}
