using System.Collections;
using UnityEngine;

/// <summary>
/// 一定時間だけ出るバナー演出の基底クラス。開閉の流れは ToyBox.ModalController と同じ。
/// <para/>
/// GameModalGenerator.InstantiateBanner は Canvas のルートを非アクティブにして返すので、
/// Show はルートまでアクティブにし、Hide はルートごと破棄する。
/// </summary>
public class BannerController : ToyBox.ModalController
{
    /// <summary>
    /// コントローラーが Canvas の子にある場合もあるので親まで辿ってアクティブにする
    /// </summary>
    protected override void Activate()
    {
        for (Transform t = transform; t != null; t = t.parent)
        {
            t.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 生成されたバナーの一番上のオブジェクト
    /// </summary>
    protected override GameObject WindowRoot
    {
        get
        {
            Transform root = transform;
            while (root.parent != null)
            {
                root = root.parent;
            }
            return root.gameObject;
        }
    }

    /// <summary>
    /// seconds 秒たったら閉じる(一定時間だけ出るバナー用。StartCoroutine に渡す)
    /// </summary>
    protected IEnumerator HideAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        Hide();
    }
}
