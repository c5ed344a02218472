using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 一定時間だけ出るバナー演出の基底クラス。ToyBox.ModalController と同じ開閉の流れ。
/// <para/>
/// GameModalGenerator.InstantiateBanner は Canvas のルートを非アクティブにして返すので、
/// Show はルートまでアクティブにし、Hide はルートごと破棄する。
/// </summary>
public class BannerController : MonoBehaviour
{
    /// <summary>
    /// 閉じ終わった後に呼ぶ処理
    /// </summary>
    private Action onFinished;

    private bool isClosed;

    /// <summary>
    /// バナーを開く。
    /// </summary>
    /// <param name="onFinished">閉じ終わった後(OnAfterClose の後)に呼ばれる</param>
    public void Show(Action onFinished = null)
    {
        this.onFinished = onFinished;
        isClosed = false;

        // コントローラーが Canvas の子にある場合もあるので親まで辿ってアクティブにする
        for (Transform t = transform; t != null; t = t.parent)
        {
            t.gameObject.SetActive(true);
        }

        OnBeforeOpen();
        if (isClosed)
        {
            return;
        }

        OnAfterOpen();
    }

    /// <summary>
    /// バナーを閉じて破棄する。2回目以降は何もしない。
    /// </summary>
    protected void Hide()
    {
        if (isClosed)
        {
            return;
        }
        isClosed = true;

        GameObject root = BannerRoot();
        root.SetActive(false);
        OnAfterClose();
        if (onFinished != null)
        {
            onFinished();
        }
        Destroy(root);
    }

    /// <summary>
    /// seconds 秒たったら閉じる(一定時間だけ出るバナー用。StartCoroutine に渡す)
    /// </summary>
    protected IEnumerator HideAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        Hide();
    }

    protected virtual void OnBeforeOpen() { }

    protected virtual void OnAfterOpen() { }

    protected virtual void OnAfterClose() { }

    /// <summary>
    /// 生成されたバナーの一番上のオブジェクト
    /// </summary>
    private GameObject BannerRoot()
    {
        Transform root = transform;
        while (root.parent != null)
        {
            root = root.parent;
        }
        return root.gameObject;
    }
}
