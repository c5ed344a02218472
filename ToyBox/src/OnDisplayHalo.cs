/*
 * Sets the animator's onDisplay bool to true on entering the state this behaviour is attached to.
 */
using UnityEngine;

public class OnDisplayHalo : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        //ゲーム開始すぐ、アニメーターがTrueを入れてくれないので命令を入れてみた。
        animator.SetBool("onDisplay", true);
    }
}
