/*
 * The skip button and the end of the story both lead to SearchGameSceneTransition, which stops the
 * music and moves to the search game. Users who have not cleared the tutorial get no skip button.
 * Their transition first fades out and reports the tutorial as cleared through the API before the
 * scene switches.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ToyBox;
public class StorySceneController : SceneController
{
    [SerializeField] GameObject skipButtonObj;
    [SerializeField] UIButton skipButton;

    protected override void OnSceneLoad()
    {
        skipButton.Initialize(new ButtonAction(ButtonEventTrigger.OnClick, SearchGameSceneTransition));

        if (!UserData.Instance.userStatus.tutorialFlag)
        {
            skipButtonObj.SetActive(false);
        }
        ExecSceneFadeIn();
    }

    public void SearchGameSceneTransition()
    {
        AudioManager.Instance.StopBgm();

        //通常ストーリーからゲーム画面へ
        if (UserData.Instance.userStatus.tutorialFlag)
        {
            SceneTransition(GameScene.SearchGame);
        }
        //チュートリアル開始時のストーリーからゲーム画面へ
        else
        {
            ExecUpdateTutorialClear();
        }
    }

    private void ExecUpdateTutorialClear()
    {
        // Fade, API call and immediate scene switch are nested callbacks, so each step waits for
        // the one before it.
        FadeController.Instance.FadeOut(() =>
        {
            Api.CallUpdateTutorialClear(() =>
            {
                SceneTransitionImmediate(GameScene.SearchGame);
            });
        });
    }

}
