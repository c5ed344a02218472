/*
 * A stored uuid means an existing account. In that case the scene logs in, fetches status and
 * current state, sets the title image, and only then enables the tap area and fades in. Without a
 * uuid, the tap area is enabled and the scene fades in at once. A tap leads to account creation
 * after accepting the terms, to the search game if the tutorial is done, or otherwise to the
 * story.
 */
using UnityEngine;
using ToyBox;
/// <summary>
/// 概要:タイトルシーン管理
/// </summary>
public class TitleSceneController : SceneController
{
    
    [SerializeField, Header("画面タップでStart用の入力検知機能")]
    private UIButton screen;
    [SerializeField, Header("モーダル生成クラス")]
    private TitleModalGenerator modalGenerator;
    [SerializeField]
    private TitleImageController titleImageController;

    private bool canLogin;

    //シーンが読み込まれたときの処理
    protected override void OnSceneLoad()
    {
        screen.Initialize(new ButtonAction(ButtonEventTrigger.OnDown, OnScreenTouch) );
        // The tap area stays hidden while login requests run, so no tap can start a transition
        // before the title is ready.
        screen.gameObject.SetActive(false);

        //端末にuuidがあるか確認
        canLogin = PlayerPrefs.HasKey("uuid");
        if (canLogin)
        {
            ExecLogin();
        }
        else
        {
            screen.gameObject.SetActive(true);
            ExecSceneFadeIn();//フェード実演
        }
    }
    
    //シーンにいるときの処理
    protected override void OnSceneEnter()
    {
        AudioManager.Instance.RegisterBgm("title");
        AudioManager.Instance.PlayBgm();
    }

    //シーンから離れるときの処理
    protected override void OnSceneExit()
    {
        AudioManager.Instance.StopBgm(0.7f);

        //フェードアウト
        ExecSceneFadeOut();
    }

    //タップイン時処理
    private void OnScreenTouch()
    {
        // Hiding the tap area at once keeps a second tap from repeating the transition or the
        // account creation.
        screen.gameObject.SetActive(false);

        //端末にUUIDがなければ（=アカウントがなければ）
        if (!canLogin)
        {
            ExecCreateUser();
        }
        //端末にUUIDがあれば（=アカウントがあれば）
        else if (Singleton<UserData>.Instance.userStatus.tutorialFlag)
        {
            //探索画面へ
            SceneTransition(GameScene.SearchGame);
        }
        else
        {
            //ストーリーへ遷移
            SceneTransition(GameScene.Story);
        }
    }
    //アカウント作成
    private void ExecCreateUser()
    {
        //規約を確認し、同意してもらったら
        modalGenerator.PopUpAgreeUserTermsModal(()=>
        {
            //新しくアカウント作成し新規スタート
            Api.CallCreateUserApi(()=>
            {
                //ユーザー情報を取得
                Api.GetUserStatus(()=>
                {
                    // A new account always goes to the story first.
                    SceneTransition(GameScene.Story);
                });
            });
        });
    }

    //ログインapi処理
    private void ExecLogin()
    {
        Api.CallLoginApi(() =>
        {
            Api.GetUserStatus(() =>
            {
                ShowTitleView();
            });
        });
    }

    //タイトル画面描画処理
    private void ShowTitleView()
    {
        Api.CallGetUserNowState(()=>
        {
            // The title image is set from the stage number fetched by the state request just
            // finished.
            titleImageController.ChangeTitleImage(Singleton<UserData>.Instance.userTitleData.StageNum);
            screen.gameObject.SetActive(true);

            ExecSceneFadeIn();
        });

    }
}
