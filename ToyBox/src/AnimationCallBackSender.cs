/*
 * Restarts the Animator's animation from its first state and hands the stored callback to the
 * closing animation event, which calls it once; each Play replaces any earlier callback.
 */
using System;
using UnityEngine;

/// <summary>
/// 一回きりのUIアニメーションを再生し、終わったらコールバックを呼ぶクラス
/// <para/>
/// アニメーションの最後のアニメーションイベントで OnAnimationEnd を呼ぶこと。
/// </summary>
[RequireComponent(typeof(Animator))]
public class AnimationCallBackSender : MonoBehaviour
{
    //アニメーションが終わった時に呼ばれるコールバック
    private Action onFinished;

    /// <summary>
    /// アニメーションを最初から再生する
    /// </summary>
    /// <param name="onFinished">終わった時に呼ばれるコールバック。nullなら何も呼ばない</param>
    public void Play(Action onFinished)
    {
        this.onFinished = onFinished;

        // Animatorは有効になった時に最初のステートから始まるので、入れ直して最初から再生する
        Animator animator = GetComponent<Animator>();
        // Disabling first matters: setting enabled to true on an Animator that is already enabled
        // would not restart it.
        animator.enabled = false;
        animator.enabled = true;
    }

    /// <summary>
    /// アニメーションイベントから呼ばれる
    /// </summary>
    public void OnAnimationEnd()
    {
        // コールバックの中で再びPlayされても消さないように、先に外してから呼ぶ
        Action callBack = onFinished;
        onFinished = null;
        // A second end event, or Play(null), calls nothing.
        if (callBack != null)
        {
            callBack();
        }
    }
}
