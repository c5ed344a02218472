/*
 * Builds and loops a DOTween sequence on target: a rise with rotation, then a squash, under a
 * sideways move.
 */
using DG.Tweening;
using UnityEngine;

public class Sequences : MonoBehaviour
{
    public Transform target;

    private void Start()
    {
        Sequence sq = DOTween.Sequence();
        sq.Append(target.DOMoveY(2, 1));//Y方向を2まで移動
        sq.Join(target.DORotate(new Vector3(0, 45 * 3, 0), 1));//Y軸を回転
        sq.Append(target.DOScaleY(0.2f, 1));//Y方向に縮める
        // The sequence lasts 2 s at this point, so the relative X move of 4 is inserted at time 0
        // and spans the whole sequence.
        sq.Insert(0, target.DOMoveX(4, sq.Duration()).SetRelative());
        sq.SetLoops(4, LoopType.Yoyo);
    }
    
}
