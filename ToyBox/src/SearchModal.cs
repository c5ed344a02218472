/*
 * Stage selection modal for four stages. Initialize binds the released and locked buttons to
 * OnSelectStage, and shows each stage from the second onward as released or locked based on the
 * user's released stage count. OnSelectStage either moves to a released stage or, once the first
 * three key characters are owned, opens the release modal for the next locked stage. When the
 * meter is frozen and the chosen stage differs, it asks first. SetCamera and
 * SetSearchGameSceneController must be called before any button is pressed.
 */
using UnityEngine;
using ToyBox;

/// <summary>
/// ステージ選択画面
/// </summary>
public class SearchModal : ModalController
{
		[SerializeField]
		private ReleaseInfo releaseInfo;

		[SerializeField]
		private GameObject releaseAlertModal;

		/// <summary>
		/// このモーダルを表示しているカメラ
		/// </summary>
		public Camera ModalCamera { get; private set; }

		[SerializeField]
		private UIButton[] releaseButton;

		[SerializeField]
		private UIButton[] unreleaseButton;

		[SerializeField]
		private StageImage[] stageImages;

		[SerializeField]
		private Animator[] stageObj;

		/// <summary>
		/// A pair of objects: one shows a stage's released look and the other its locked look.
		/// </summary>
		[System.Serializable]
		public class StageImage
		{
				public GameObject releaseObj;
				public GameObject unreleaseObj;
		}

		SearchGameSceneController searchGameSceneController;


		/// <summary>
		/// 使用するカメラをセットする
		/// </summary>
		/// <param name="modalCamera"></param>
		public void SetCamera(Camera modalCamera)
		{
				this.ModalCamera = modalCamera;
		}

		public void SetSearchGameSceneController(SearchGameSceneController searchGameSceneController)
		{
				this.searchGameSceneController = searchGameSceneController;
		}

		/// <summary>
		/// 選択肢の初期化
		/// </summary>
		public void Initialize()
		{
				releaseButton[0].Initialize(
								new ButtonAction(ButtonEventTrigger.OnClick, () => OnSelectStage(1, true))
								);
				releaseButton[1].Initialize(
								new ButtonAction(ButtonEventTrigger.OnClick, () => OnSelectStage(2, true))
								);
				releaseButton[2].Initialize(
								new ButtonAction(ButtonEventTrigger.OnClick, () => OnSelectStage(3, true))
								);
				releaseButton[3].Initialize(
								new ButtonAction(ButtonEventTrigger.OnClick, () => OnSelectStage(4, true))
								);
				// There is no locked button for stage 1. Locked buttons start at index 1, which is
				// stage 2.
				unreleaseButton[1].Initialize(
								new ButtonAction(ButtonEventTrigger.OnClick, () => OnSelectStage(2, false))
								);
				unreleaseButton[2].Initialize(
								new ButtonAction(ButtonEventTrigger.OnClick, () => OnSelectStage(3, false))
								);
				unreleaseButton[3].Initialize(
								new ButtonAction(ButtonEventTrigger.OnClick, () => OnSelectStage(4, false))
								);

				// Starting at 1 leaves stage 1 untouched. userReleaseStageNum counts released
				// stages: with 2, index 1 shows as released, index 2 (stage 3) shows the real key
				// possession, and index 3 shows every key as a silhouette.
				for (int i = 1; i < stageImages.Length; i++)
				{
						if (i < Singleton<UserData>.Instance.userStatus.userReleaseStageNum)
						{
								stageImages[i].releaseObj.SetActive(true);
						}
						else
						{
								stageImages[i].unreleaseObj.SetActive(true);
								if ((i + 1) - Singleton<UserData>.Instance.userStatus.userReleaseStageNum == 1)
								{
										stageImages[i].unreleaseObj.GetComponent<SelectKeyCharacter>().Initialize(Singleton<UserData>.Instance.userStatus.keyCharaDatas);
								}
								else
								{
										stageImages[i].unreleaseObj.GetComponent<SelectKeyCharacter>().UnreleaseInitialize();
								}
						}
				}
		}

		/// <summary>
		/// ステージ選択
		/// </summary>
		/// <param name="stageNum"></param>
		/// <param name="releaseFlag"></param>
		public void OnSelectStage(int stageNum, bool releaseFlag)
		{
				if (releaseFlag)
				{
						// If the meter is frozen and the stage differs, the move happens only when
						// the player agrees in the yes/no modal. Choosing the current stage moves
						// at once.
						if (searchGameSceneController.IsMeterFreeze)
						{
								if (searchGameSceneController.CurrentStageInfo.StageId != stageNum)
								{
										releaseInfo.PopUpCommonYesNoModal(
											  releaseAlertModal,
											  "かくにん",
											  "へやを移動すると、\r\nていし中の充電メーターが復活します。\r\n本当に移動しますか？",
											  (bool isAgree) =>
											  {
													  if (isAgree == true)
													  {
															  searchGameSceneController.StageTransition(stageNum);
													  }
											  });
								}
								else
								{
										searchGameSceneController.StageTransition(stageNum);
								}
						}
						else
						{
								searchGameSceneController.StageTransition(stageNum);
						}
				}
				else if (stageNum - Singleton<UserData>.Instance.userStatus.userReleaseStageNum == 1 &&
								Singleton<UserData>.Instance.userStatus.keyCharaDatas[0].possessionFlag &&
								Singleton<UserData>.Instance.userStatus.keyCharaDatas[1].possessionFlag &&
								Singleton<UserData>.Instance.userStatus.keyCharaDatas[2].possessionFlag)
				{
						//鍵開封ボタンSE再生
						AudioManager.Instance.QuickPlaySe("se_btn_select");
						// This is reached only for the stage right after the last released one,
						// with key entries 0, 1 and 2 owned. stageObj is 0-based, so stage 3
						// passes stageObj[2].
						releaseInfo.OpenModal(this.ModalCamera, stageObj[stageNum - 1]);
				}
		}
}
