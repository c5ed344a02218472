/*
 * Detects swipes on a UI area through Unity's drag events. Any drag event whose movement since the
 * previous event reaches swipeDistance runs every registered swipe callback in order, so a fast
 * drag can fire many times. Ending the drag runs the single callback set by SetNoSwipeCallBack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// ハケ操作範囲の管理クラス
/// </summary>
public class SwipeArea : MonoBehaviour, IDragHandler, IEndDragHandler
{
	[SerializeField] [Header("スワイプされたとみなす距離")]
	private float swipeDistance = 10f;

	private readonly List<Action> onSwipedCallBacks = new List<Action>();

	/// <summary>
	/// ドラッグ中
	/// </summary>
	/// <param name="eventData"></param>
	void IDragHandler.OnDrag( PointerEventData eventData )
	{
		//滑った距離がスワイプされたと感じるだけの長さだったら
		if ( eventData.delta.magnitude >= swipeDistance )
		{
			ExecCallBack(); //メーター減少の処理をする
		}
	}

	//ドラッグしていない時
	void IEndDragHandler.OnEndDrag(PointerEventData eventData)
	{
		// The callback must be set before a drag ends, because invoking a null delegate throws.
		noSwipeCallBack();
	}

	/// <summary>
	/// メーター減少の処理を呼ぶ
	/// </summary>
	void ExecCallBack()
	{
		foreach ( var callBack in this.onSwipedCallBacks )
		{
			callBack.Invoke();
		}
	}

	/// <summary>
	/// スワイプされたと見なされた時に呼ばれるデリゲートを登録
	/// </summary>
	/// <param name="onSwipedCallBack"></param>
	public void AddSwipedCallBack( Action onSwipedCallBack )
	{
		this.onSwipedCallBacks.Add( onSwipedCallBack );
	}

	private Action noSwipeCallBack;
	public void SetNoSwipeCallBack(Action action)
	{
		noSwipeCallBack = action;
	}
}
