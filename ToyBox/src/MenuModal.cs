/*
 * Holds the search scene controller, the camera and the RoomManager passed in through
 * OnInitialize, so that content inside the menu modal can fetch them later. Each getter returns
 * null until OnInitialize has run.
 */
using UnityEngine;
using UnityEngine.UI;
using ToyBox;

/// <summary>
/// メニュー画面
/// </summary>
public class MenuModal : ModalController
{
	/// <summary>
	/// このモーダルを表示しているカメラ
	/// </summary>
	public Camera ModalCamera { get; private set; }

	private SearchGameSceneController searchGameSceneController;
	private RoomManager roomManager;

	/// <summary>
	/// 検索シーンのコントローラーと、表示するカメラをセットする
	/// </summary>
	/// <param name="sceneController"></param>
	/// <param name="modalCamera"></param>
	public void OnInitialize(SearchGameSceneController sceneController, Camera modalCamera, RoomManager roomManager)
	{
		this.searchGameSceneController = sceneController;
		this.ModalCamera = modalCamera;
		this.roomManager = roomManager;
	}

	/// <summary>
	/// SearchGameSceneControllerを取得する
	/// </summary>
	/// <returns></returns>
	public SearchGameSceneController OnGetSearchGameSceneController()
	{
		return this.searchGameSceneController;
	}

	public RoomManager GetRoomManager()
	{
		return this.roomManager;
	}
}
