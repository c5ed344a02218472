using System;
using UnityEngine;

namespace ToyBox
{
    /// <summary>
    /// モーダルウィンドウの基底クラス。
    /// <para/>
    /// Show で開き(OnBeforeOpen → 表示 → OnAfterOpen)、Hide で閉じる(非表示 → OnAfterClose → onFinished → 破棄)。
    /// 開閉は演出なしで即時。
    /// </summary>
    public class ModalController : MonoBehaviour
    {
        #region SerializeField
        /// <summary>
        /// 閉じるボタン(任意)。押すと Hide する。
        /// CommonMessageModal のように自前で Hide しないモーダルはこれで閉じる。
        /// </summary>
        [SerializeField, Header("閉じるボタン(任意)")]
        private UIButton closeButton;
        #endregion

        /// <summary>
        /// 閉じ終わった後に呼ぶ処理
        /// </summary>
        private Action onFinished;

        private bool isClosed;

        /// <summary>
        /// モーダルを開く。
        /// </summary>
        /// <param name="onFinished">閉じ終わった後(OnAfterClose の後)に呼ばれる</param>
        public void Show(Action onFinished = null)
        {
            this.onFinished = onFinished;
            isClosed = false;

            Activate();
            if (closeButton != null)
            {
                closeButton.Initialize(new ButtonAction(ButtonEventTrigger.OnClick, Hide));
            }

            OnBeforeOpen();
            // OnBeforeOpen の中で閉じられた場合(TutorialModal の ID 不明など)は開ききらない
            if (isClosed)
            {
                return;
            }

            OnAfterOpen();
        }

        /// <summary>
        /// モーダルを閉じて破棄する。2回目以降は何もしない。
        /// </summary>
        protected void Hide()
        {
            if (isClosed)
            {
                return;
            }
            isClosed = true;

            GameObject root = WindowRoot;
            root.SetActive(false);
            OnAfterClose();
            if (onFinished != null)
            {
                onFinished();
            }
            Destroy(root);
        }

        /// <summary>
        /// Show で表示する(既定ではこのオブジェクトをアクティブにする)
        /// </summary>
        protected virtual void Activate()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Hide で非表示にして破棄するオブジェクト(既定ではこのオブジェクト)
        /// </summary>
        protected virtual GameObject WindowRoot
        {
            get { return gameObject; }
        }

        /// <summary>
        /// 開く直前(表示された直後、OnAfterOpen の前)に呼ばれる
        /// </summary>
        protected virtual void OnBeforeOpen() { }

        /// <summary>
        /// 開き終わった後に呼ばれる
        /// </summary>
        protected virtual void OnAfterOpen() { }

        /// <summary>
        /// 閉じ終わった後、onFinished の前に呼ばれる
        /// </summary>
        protected virtual void OnAfterClose() { }
    }
}
