/*
 * Bobs a RectTransform up and down around its starting local position with DOTween. Start stores
 * the origin and calls RiseUp, and each tween's OnComplete starts the other, so the motion loops
 * between origin plus movement and origin minus movement. The first rise starts at the origin, so
 * it covers only half the full span. repetitionSpeed is the duration of each leg in seconds.
 */
using DG.Tweening;
using UnityEngine;

public class AnimationFloating : MonoBehaviour
{
    //アニメ対象のキャンバス
    [SerializeField] Canvas canvas;

    Vector3 movementOriginPosition;

    RectTransform movementRect;

    // 経過時間
    float timeElapsed;

    //一周にかかる時間
    [SerializeField] float repetitionSpeed;

    //上下させる距離
    [SerializeField] float movement = 0.5f;

    void Start()
    {
        movementRect = GetComponent<RectTransform>();

        movementOriginPosition = movementRect.localPosition;

        RiseUp();
    }

    void Update()
    {
    }

    //上昇する
    void RiseUp()
    {
        //初期位置に足した値まで
        movementRect.DOLocalMove(movementOriginPosition + Vector3.up * movement, repetitionSpeed)
            //移動し終わったら下降する
            .OnComplete(() => { FallDown(); });
    }

    //下降する
    void FallDown()
    {
        //初期位置に引いた値まで
        movementRect.DOLocalMove(movementOriginPosition + Vector3.down * movement, repetitionSpeed)
            //移動し終わったら上昇する
            .OnComplete(() => { RiseUp(); });
    }
}
