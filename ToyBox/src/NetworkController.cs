/*
 * Sends API requests as POST coroutines and routes their results. AccessRequest stores the
 * callbacks on the ConnectContainer, wraps it in an AccessContainer and starts SendRequest.
 * SendRequest encodes the body as UTF-8, applies the timeout and headers, and hands the response
 * text to the container. A network or HTTP error also opens a modal that offers to resend the same
 * request or return to the title. A count of requests in flight drives the optional connecting
 * view, and the object is kept across scene loads.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using ToyBox;

/// <summary>
/// API通信を行うクラス。ConnectContainerをAccessContainerに包んでPOSTし、
/// 返答をAccessContainerに渡す。通信エラーとサーバーのエラーコードはここでモーダルにする。
/// </summary>
public class NetworkController : MonoSingleton<NetworkController>
{
    protected override bool DoesNotDestroyOnLoad => true;

    //サーバーのタイムアウトのエラーコード
    private const string ERROR_CODE_TIMEOUT = "504";
    //再接続の確認モーダル
    private const string CONTINUE_MODAL = "ContinueModal";

    [SerializeField, Header("通信中の表示(ConnectWaitingAnimation)。無くても動作する")]
    private GameObject connectingView;

    //通信中のリクエスト数
    private int connectingCount;

    /// <summary>
    /// APIにリクエストを送る
    /// </summary>
    /// <param name="container">送る内容</param>
    /// <param name="successCB">code"200"の時にactionとargsを受け取る</param>
    /// <param name="errorCB">エラー時に呼ばれる。trueを返すとエラーログを出さない</param>
    public void AccessRequest(ConnectContainer container, Action<object, object> successCB, Func<object, object, bool> errorCB)
    {
        container.successedCallBack = successCB;
        container.errorCallBack = errorCB;

        // Every call, a resend included, gets a fresh AccessContainer around the same
        // ConnectContainer.
        StartCoroutine(SendRequest(new AccessContainer(container)));
    }

    private IEnumerator SendRequest(AccessContainer accessContainer)
    {
        var param = accessContainer.GetRequestFormat();

        using (var www = new UnityWebRequest(accessContainer.GetUrl(), "POST"))
        {
            www.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(param));
            www.downloadHandler = new DownloadHandlerBuffer();
            www.timeout = Define.TIMEOUT_TIME;
            // The headers are built from the exact body string that is uploaded.
            accessContainer.CreateHeaderInfo(www, accessContainer, param);

            SetConnecting(true);
            yield return www.SendWebRequest();
            // The count drops as soon as the send finishes, before success or failure is handled,
            // so the connecting view updates first.
            SetConnecting(false);

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.LogError("HTTP通信エラー:" + accessContainer.container.url + " " + www.error);
                // The response text is passed on even for a failure, with an empty string used in
                // place of null.
                accessContainer.ErrorResponse(www.downloadHandler.text ?? string.Empty);
                OnConnectionLost(accessContainer.container);
                yield break;
            }

            accessContainer.SuccessResponse(www.downloadHandler.text);
        }
    }

    /// <summary>
    /// サーバーが返したエラーコードの処理
    /// </summary>
    public void OnNetWorkErrorDetected(string code)
    {
        //認証エラーはタイトルへ戻る
        if (code == Define.ERROR_CODE_3002)
        {
            PopUpMessageModal(Define.NOT_FOUND_AUTH_TOKEN, Define.ERROR_CODE_3002_MESSAGE, BackToTitle);
            return;
        }

        // A 504 code gets its own message, and any other code is appended to the generic error
        // prefix.
        var message = code == ERROR_CODE_TIMEOUT ? Define.ERROR_CODE_504 : Define.ERROR_CODE + code;
        PopUpMessageModal(Define.NETWORK_ERROR, message, null);
    }

    /// <summary>
    /// サーバーにつながらなかった時、再接続するかタイトルへ戻るかを選ばせる
    /// </summary>
    private void OnConnectionLost(ConnectContainer container)
    {
        var modal = InstantiateModal(CONTINUE_MODAL) as ContinueModal;
        modal.SetCallBack((isContinue) =>
        {
            //同じリクエストを送り直す
            if (isContinue) AccessRequest(container, container.successedCallBack, container.errorCallBack);
            else BackToTitle();
        });
        modal.Show();
    }

    private void PopUpMessageModal(string title, string message, Action onFinished)
    {
        var modal = InstantiateModal(Define.COMMON_MESSAGE_MODAL) as CommonMessageModal;
        modal.SetModalTitle(title);
        modal.SetModalMessage(message);
        modal.Show(onFinished);
    }

    private ModalController InstantiateModal(string modalName)
    {
        // The prefab must sit under Resources at Define.MODAL_PATH plus the name, with a Canvas
        // and a ModalController on its root.
        var prefab = Resources.Load<GameObject>(Define.MODAL_PATH + modalName);

        //フェードの覆いより手前に出す(失敗時はまだフェードインしていないため)
        var modal = Instantiate(prefab);
        modal.GetComponent<Canvas>().sortingOrder = FadeController.SORTING_ORDER + 1;
        return modal.GetComponent<ModalController>();
    }

    private void BackToTitle()
    {
        var sceneController = FindObjectOfType<SceneController>();
        // The scene's own SceneController transition is used when one is found; otherwise the
        // title scene is loaded directly by name.
        if (sceneController != null) sceneController.SceneTransition(GameScene.Title);
        else SceneManager.LoadScene(Define.SCENE_ + GameScene.Title);
    }

    private void SetConnecting(bool isConnecting)
    {
        connectingCount += isConnecting ? 1 : -1;

        if (connectingView != null)
        {
            // The view stays on while any request is still open. For example, two requests started
            // and one finished leave the count at 1, so the view stays shown.
            connectingView.SetActive(connectingCount > 0);
        }
    }
}
