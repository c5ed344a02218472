/*
 * Runs the collection screen. On load it points the back button at the search-game scene and
 * requests collection data. Only in that request's callback does it build the character list and
 * fade the scene in, while the title BGM starts straight away. On exit it stops the BGM and fades
 * out.
 */
using ToyBox;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 1ステージでのキャラクターコレクションSceneを管理するクラス
/// </summary>
public class CollectionSceneController : SceneController
{
    [SerializeField]
    private ContentManager contentManager = null;

	[SerializeField]
	private UIButton backButton = null;

	protected override void OnSceneLoad()
    {
		backButton.Initialize(new ButtonAction(ButtonEventTrigger.OnClick, BackButton));

		Api.LoadCollectionApi(() => 
        {
            contentManager.OnInitialize();
            ExecSceneFadeIn();
        });

        AudioManager.Instance.RegisterBgm("title");
        AudioManager.Instance.PlayBgm(0.7f);
    }

    protected override void OnSceneExit()
    {
        AudioManager.Instance.StopBgm(0.7f);
        ExecSceneFadeOut();
    }

    private void BackButton()
    {
        SceneTransition(GameScene.SearchGame);
    }
}
