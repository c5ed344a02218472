/*
 * Runs the startup screen: turns off multi-touch, restores saved volumes, and fades the logo and
 * brand in then out side by side before moving to the title scene.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using ToyBox;

/// <summary>
/// S001_Startup 画面制御コンポーネント
/// </summary>
public class StartUpSceneController : SceneController
{
    #region SerializeField
    /// <summary>
    /// アニメーション経過時間(秒)
    /// </summary>
    [SerializeField]
    private float durationSeconds;

    /// <summary>
    /// ロゴ
    /// </summary>
    [SerializeField]
    private Image logo;

    /// <summary>
    /// ゲームブランド
    /// </summary>
    [SerializeField]
    private Image gameBrand;
    #endregion

    protected override void OnSceneLoad()
    {
        Input.multiTouchEnabled = false;

        // Saved values win; with none stored, BGM volume is 1 and SE volume is 0.7.
        AudioManager.Instance.BgmVolume = PlayerPrefs.GetFloat("localBgmVolume", 1);
        AudioManager.Instance.SeVolume = PlayerPrefs.GetFloat("localSeVolume", 0.7f);

        logo.DOFade(1f, durationSeconds).OnComplete(() =>
           {
               // The logo's finished fade does nothing; only the brand sequence triggers the scene
               // change.
               logo.DOFade(0f, durationSeconds).OnComplete(() =>
               {
               });
           });

        gameBrand.DOFade(1f, durationSeconds).OnComplete(() =>
        {
            gameBrand.DOFade(0f, durationSeconds).OnComplete(() =>
            {
                // Reached after twice durationSeconds, e.g. 3 seconds when durationSeconds is 1.5.
                SceneTransition(GameScene.Title);
            });
        });
    }

    protected override void OnSceneExit()
    {
        ExecSceneFadeOut();
    }
}
