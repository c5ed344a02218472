/*
 * Shows or hides all six navigation graphics of the hiding mode together. Each NavigationGraphic
 * either toggles its GameObject at once or, when useSetActive is off, fades its alpha over
 * FADE_DURATION seconds.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class HideModeNavigation : MonoBehaviour
{
	private const float FADE_DURATION = 0.5f;

	[SerializeField]
	[Header("矢印")]
	NavigationGraphic navigationArrow_1;
	[SerializeField] NavigationGraphic navigationArrow_2;

	[SerializeField]
	[Header("手のイメージ")]
	NavigationGraphic navigationHand;

	[SerializeField]
	[Header("説明文のフレーム")]
	NavigationGraphic descriptionFrame;

	[SerializeField]
	[Header("説明文のテキスト")]
	NavigationGraphic descriptionText;

	[SerializeField]
	[Header("操作促進のテキスト")]
	NavigationGraphic subTitleText;

	//表示
	public void Show()
	{
		navigationArrow_1.Show();
		navigationArrow_2.Show();
		navigationHand.Show();
		descriptionFrame.Show();
		descriptionText.Show();
		subTitleText.Show();
	}

	//非表示
	public void Hide()
	{
		navigationArrow_1.Hide();
		navigationArrow_2.Hide();
		navigationHand.Hide();
		descriptionFrame.Hide();
		descriptionText.Hide();
		subTitleText.Hide();
	}

	/// <summary>
	/// ナビゲーションのGraphicを管理するクラス
	/// </summary>
	[Serializable]
	class NavigationGraphic
	{
		[SerializeField]
		[Header("ナビゲーション用のImageなど")]
		private Graphic graphic;

		[SerializeField]
		[Header("GameObject.SetActiveで表示を切り替えるか")]
		private bool useSetActive;

		//表示
		public void Show()
		{
			if (useSetActive)
			{
				graphic.gameObject.SetActive(true);
			}
			else
			{
				// The object is activated first so the fade can be seen. The fade starts from
				// whatever alpha the graphic has now.
				graphic.gameObject.SetActive(true);
				// Killing the running fade stops an earlier Hide's OnComplete from deactivating
				// the graphic after this Show.
				graphic.DOKill();
				graphic.DOFade(1f, FADE_DURATION);
			}
		}

		//非表示
		public void Hide()
		{
			if (useSetActive)
			{
				graphic.gameObject.SetActive(false);
			}
			else
			{
				graphic.DOKill();
				// Deactivation waits for the fade to reach zero, so the graphic stays active
				// during the fade.
				graphic.DOFade(0f, FADE_DURATION).OnComplete(() => graphic.gameObject.SetActive(false));
			}
		}
	}

}
