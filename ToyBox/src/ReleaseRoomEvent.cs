/*
 * Switches a room from locked to released when ReleaseEventEnd runs and plays the release sounds.
 * OnInitializeEvent activates the curtain object beforehand.
 */
using UnityEngine;
using UnityEngine.UI;
using ToyBox;

public class ReleaseRoomEvent : MonoBehaviour{
		[SerializeField]
		private GameObject unreleaseRoom;
		[SerializeField]
		private GameObject releaseRoom;
		[SerializeField]
		private int stageNum;
		[SerializeField]
		private GameObject releaseEffect;
		[SerializeField]
		private GameObject curtain;
		[SerializeField]
		private GameObject effectFrame;
		
		public void ReleaseEventEnd(){
				unreleaseRoom.SetActive(false);
				effectFrame.SetActive(false);
				releaseRoom.SetActive(true);
				releaseEffect.SetActive(true);
				// The API is told about the release and user status is then fetched again. The
				// local release count is raised at once, without waiting for either reply.
				Api.CallReleaseStageApi(stageNum,()=>  {Api.GetUserStatus(()=> {});});
				Singleton<UserData>.Instance.userStatus.userReleaseStageNum++;
				curtain.SetActive(false);
				AudioManager.Instance.QuickPlaySe("release_twinkle");
		}

		public void OnInitializeEvent(){
				curtain.SetActive(true);
		}

		public void OnPlaySE()
		{
			AudioManager.Instance.QuickPlaySe("unrock");
		}
}
