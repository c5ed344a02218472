/*
 * Opens the room release modal. It sets the inherited modalCamera, instantiates the
 * releaseRoomModal prefab as a ReleaseRoomModal, initializes it with the given Animator and shows
 * it.
 */
using UnityEngine;
using ToyBox;
using UnityEngine.UI;

public class ReleaseInfo : ModalGenerator
{
		[SerializeField]
		private GameObject releaseRoomModal;

		private void Start()
		{
		}

		public void OpenModal(Camera modalCamera,Animator releaseAnimator)
		{
				//カメラをセットする.
				this.modalCamera = modalCamera;

				//リソースから、モーダルを読み込んでインスタンス化する.
				var releaseRoomModal = this.InstantiateModal(this.releaseRoomModal, string.Empty) as ReleaseRoomModal;

				//初期化が必要な場合は、ここで初期化する.
				releaseRoomModal.Initialize(releaseAnimator);

				//表示する.
				releaseRoomModal.Show();
		}
}
