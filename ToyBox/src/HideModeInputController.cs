/*
 * Turns swipes on the hiding area into meter decreases that grow as the player keeps swiping.
 * Initialize reads the starting decrease and the growth step for buddyCount from HideModeLevelData
 * and registers OnSwiped with the SwipeArea. It also makes pressing the input button hide the
 * navigation and releasing it show the navigation again. Swipes are ignored until
 * SetInputEnable(true) is called.
 */
using DG.Tweening;
using System;
using ToyBox;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ほこりを隠す処理の操作入力を制御するクラス
/// </summary>
public class HideModeInputController : MonoBehaviour
{
	[SerializeField]
	[Header("スワイプ操作の範囲")]
	private SwipeArea swipeArea;

	[SerializeField]
	[Header("ボタン入力判定用")]
	private UIButton inputArea;

	[SerializeField]
	[Header("ナビゲーション制御用")]
	private HideModeNavigation navigationController;

	[SerializeField]
	[Header("ほこりのイメージ")]
	private RectTransform buddies;

	[SerializeField]
	[Header("エフェクト")]
	private GameObject hideEffect;

	[SerializeField]
	[Header("隠れるメーターの減少速度")]
	private int decreasePower;

	private int swipeCount;

	private HideModeLevelData.DecreaseData decreaseData;

	private bool isInputEnabled;

	public bool IsInputEnabled => isInputEnabled;

	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <param name="buddyCount">ほこりの数</param>
	/// <param name="execDecrease">メーター減少処理のデリゲート</param>
	public void Initialize(int buddyCount, Action<int> execDecrease)
	{
		decreaseData = ScriptableObjectBase<HideModeLevelData>.Instance.GetDecreaseData(buddyCount);

		if (decreaseData != null)
		{
			this.decreasePower = decreaseData.InitialDecreaseValue;
		}
		else
		{
			AppDebug.LogError("減少量の情報が見つかりませんでした");
			// With no decrease data the meter is never reduced: power stays 0 and AddDecreasePower
			// returns early.
			this.decreasePower = 0;
		}

		// Calling Initialize again appends another swipe callback rather than replacing the first
		// one.
		swipeArea.AddSwipedCallBack(() => OnSwiped(execDecrease)); //メーター減少処理を登録
		swipeArea.SetNoSwipeCallBack(StopHideEffect); //スワイプをやめた時の処理
		swipeCount = 0;

		inputArea.Initialize(
			new ButtonAction(ButtonEventTrigger.OnDown, navigationController.Hide),
			new ButtonAction(ButtonEventTrigger.OnRelease, navigationController.Show)
		);
	}

	/// <summary>
	/// スワイプされた時の処理
	/// </summary>
	/// <param name="execDecrease">メーター減少処理</param>
	private void OnSwiped(Action<int> execDecrease)
	{
		if (!isInputEnabled) return;

		// Adds a 60 degree turn about the negative z axis to the current rotation, tweened over 3
		// seconds.
		buddies.DORotate(buddies.eulerAngles + Vector3.back * 60, 3f); //ほこりを回転させる
		swipeCount++;

		hideEffect.SetActive(true); //火花エフェクトを出す

		//レベルアップ判定
		if (swipeCount >= ScriptableObjectBase<HideModeLevelData>.Instance.LevelUpBorder)
		{
			// Every LevelUpBorder swipes the power grows and the count restarts. For example, with
			// border 5, initial power 3 and addition 2, swipes 1 to 4 subtract 3 and the fifth
			// subtracts 5.
			AddDecreasePower();
			swipeCount = 0;
		}

		// This runs after the level-up check, so the swipe that triggers a level-up already uses
		// the new power.
		execDecrease.Invoke(decreasePower); //メーターを減らす
	}

	/// <summary>
	/// 隠れた時に決まる回数スワイプして、レベルアップしていた時に呼ばれる。
	/// 隠れたメーター減少量を増加させる。
	/// </summary>
	private void AddDecreasePower()
	{
		if (decreaseData == null) return;

		// Operation types other than Addition and Multiplication leave the power unchanged. Under
		// Multiplication a power of 0 stays 0.
		switch (ScriptableObjectBase<HideModeLevelData>.Instance.GetOperationType())
		{
			case HideModeLevelData.OperationType.Addition:  //足し算で増加
				decreasePower += decreaseData.AdditionalValue;
				break;
			case HideModeLevelData.OperationType.Multiplication:   //掛け算で増加
				decreasePower *= decreaseData.AdditionalValue;
				break;
		}
	}

	/// <summary>
	/// 入力受付状態をセットする
	/// </summary>
	/// <param name="isEnable">trueで受付可能</param>
	public void SetInputEnable(bool isEnable)
	{
		isInputEnabled = isEnable;
	}

	/// <summary>
	/// 火花エフェクトを止める。スワイプをやめた時に呼ばれる
	/// </summary>
	public void StopHideEffect()
	{
		hideEffect.SetActive(false);
	}
}
