using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 各シーンの管理クラスの基底。
/// <para/>
/// Start → OnSceneLoad。ExecSceneFadeIn でフェードインし終わったら OnSceneEnter。
/// SceneTransition で次のシーンを覚えて OnSceneExit(既定ではフェードアウト)、
/// フェードアウトし終わったら OnSceneUnLoad → 次のシーンを読み込む。
/// </summary>
public class SceneController : MonoBehaviour
{
    #region SerializeField
    /// <summary>
    /// シーンの基本カメラ
    /// </summary>
    [SerializeField, Header("シーンの基本カメラ")]
    private Camera defaultCamera;
    #endregion

    /// <summary>
    /// 遷移先のシーン
    /// </summary>
    private GameScene nextScene;

    /// <summary>
    /// 遷移中は次の遷移を受け付けない(連打で2回読み込まないため)
    /// </summary>
    private bool isTransitioning;

    protected Camera DefaultCamera
    {
        get { return defaultCamera; }
    }

    protected virtual void Start()
    {
        OnSceneLoad();
    }

    /// <summary>
    /// 別のシーンへ遷移する(OnSceneExit → フェードアウト → 読み込み)
    /// </summary>
    public void SceneTransition(GameScene scene)
    {
        if (isTransitioning)
        {
            return;
        }
        isTransitioning = true;
        nextScene = scene;

        OnSceneExit();
    }

    /// <summary>
    /// フェードせずにすぐ遷移する(フェードアウト済みの時など)
    /// </summary>
    protected void SceneTransitionImmediate(GameScene scene)
    {
        isTransitioning = true;
        nextScene = scene;

        LoadNextScene();
    }

    /// <summary>
    /// 画面をフェードインさせ、終わったら OnSceneEnter
    /// </summary>
    protected void ExecSceneFadeIn()
    {
        FadeController.Instance.FadeIn(OnSceneEnter);
    }

    /// <summary>
    /// 画面をフェードアウトさせ、終わったら次のシーンを読み込む
    /// </summary>
    protected void ExecSceneFadeOut()
    {
        FadeController.Instance.FadeOut(LoadNextScene);
    }

    /// <summary>
    /// シーンが読み込まれた時
    /// </summary>
    protected virtual void OnSceneLoad() { }

    /// <summary>
    /// フェードインし終わった時
    /// </summary>
    protected virtual void OnSceneEnter() { }

    /// <summary>
    /// 遷移を始めた時。既定ではフェードアウトして次のシーンへ。
    /// 上書きする場合は最後に ExecSceneFadeOut を呼ぶ。
    /// </summary>
    protected virtual void OnSceneExit()
    {
        ExecSceneFadeOut();
    }

    /// <summary>
    /// 次のシーンを読み込む直前
    /// </summary>
    protected virtual void OnSceneUnLoad() { }

    private void LoadNextScene()
    {
        OnSceneUnLoad();
        SceneManager.LoadScene(Define.SCENE_ + nextScene.ToString());
    }
}
