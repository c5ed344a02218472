using DG.Tweening;
using DG.Tweening.Core;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 敵メーターの管理クラス
/// </summary>
public class EnemyMeter : MonoBehaviour
{
	#region 定数値
	/// <summary>
	/// メーターが進める最大ゲージ数
	/// </summary>
	public const int MAX_GAUGE_COUNT = 28;

	/// <summary>
	/// メーター進行停止に必要な回数
	/// </summary>
	public const int MAX_FREEZE_COUNT = 7;

	/// <summary>
	/// 危険状態ポップアップ表示ゲージ回数
	/// </summary>
	public const int RESSURECTION_ALERT_COUNT = 4;

	/// <summary>
	/// メーター復活で、1部屋分戻る場合のメーター回数
	/// </summary>
	public const int RESSURECTION_METER_COUNT = 1;

	/// <summary>
	/// ゲージ1つを塗る時に動かす量
	/// </summary>
	private const float GAUGE_INTERVAL = 0.035714287f;
	#endregion

	private int currentFreezeCount;

	public uint meterPowerBuf;

	[SerializeField]
	[Header("ゲージ塗りつぶし用")]
	private Image gaugeImage;

	[SerializeField]
	[Header("アラート表示用")]
	private GameObject alertObject;


	/// <summary>
	/// 現在のゲージ量
	/// </summary>
	private uint currentGaugeCount;

	/// <summary>
	/// 現在の右角をMaxとして、何回ゲージを降ろす力が停止したか
	/// </summary>
	public int CurrentFreezeConut
	{
		get { return currentFreezeCount; }
		set { currentFreezeCount = value; }
	}
	
	/// <summary>
	/// 現在のゲージ制御数値
	/// </summary>
	public int CurrentGaugeCount
	{
		get { return (int)currentGaugeCount; }
		private set
		{
			// The count is kept within 0 to 28, so both adding and setting saturate.
			currentGaugeCount = (uint)Mathf.Clamp(value, 0, MAX_GAUGE_COUNT);

			//メーター残りわずかアラート
			if (alertObject != null)
			{
				// The alert shows from 20 gauges upward, since 28 × 0.7 is 19.6.
				alertObject.SetActive(CurrentGaugeCount >= (MAX_GAUGE_COUNT * 0.7f));
			}
		}
	}
	
	/// <summary>
	/// ゲージを送る処理を呼ぶ
	/// </summary>
	/// <param name="gaugeCount"> 増やしたい量 </param>
	/// <param name="onFinished"> 完了コールバック </param>
	public void AddGauge(uint gaugeCount, Action<bool> onFinished = null)
	{
		//すでに最大ならなにもしない
		if (IsGaugeMax())
		{
			// At the maximum the callback is not called either, so callers waiting on it get no
			// reply.
			return;
		}

		// A uint above int.MaxValue becomes negative on this cast and the clamp then gives 0.
		this.CurrentGaugeCount += (int)gaugeCount;

		float fillAmount = GAUGE_INTERVAL * this.CurrentGaugeCount;

		// The previous tween is killed so an earlier completion does not fire over the new target.
		gaugeImage.DOKill();
		gaugeImage.DOFillAmount(fillAmount, 0.5f).OnComplete(
			() =>
		   {
			   if (onFinished != null)
			   {
				   onFinished(this.IsGaugeMax());
			   }
		   });
	}

	/// <summary>
	/// ゲージをゼロに戻す
	/// </summary>
	public void GaugeReset()
	{
		this.SetGaugeCount(0, null);
	}

	/// <summary>
	/// メーターが最大まで進行してるか
	/// </summary>
	/// <returns></returns>
	private bool IsGaugeMax()
	{
		return this.CurrentGaugeCount >= MAX_GAUGE_COUNT;
	}

	/// <summary>
	/// ゲージを指定のゲージ数にセットする
	/// </summary>
	/// <param name="gaugeCount"> ゲージ数 </param>
	/// <param name="onFinished"> 完了コールバック </param>
	public void SetGaugeCount(int gaugeCount, Action<bool> onFinished = null)
	{
		// Unlike AddGauge this sets the fill at once and calls back at once, even when already at
		// the maximum.
		this.CurrentGaugeCount = gaugeCount;
		this.gaugeImage.DOKill();
		this.gaugeImage.fillAmount = GAUGE_INTERVAL * this.CurrentGaugeCount;

		if (onFinished != null)
		{
			onFinished(this.IsGaugeMax());
		}
	}
}
