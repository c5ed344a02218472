/*
 * Extends ScrollRect so that after a horizontal fling the content snaps to the nearest of four
 * room pages. Awake takes the page width from the content's GridLayoutGroup. Pages sit at indices
 * 0, -1, -2 and -3, so page n is placed at x = n × pageWidth. Update snaps once the drag is
 * released and the speed falls to STOP_INERTIA_SPEED, while SetIndex jumps to a page directly.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PageScrollRect : ScrollRect{

		private float pageWidth;
		private int prevPageIndex;
		private int pageIndex;
		private const int OUT_PAGE_MIN = -4;
		private const int OUT_PAGE_MAX = 1;
		private const float STOP_INERTIA_SPEED = 60f;
		private float destX;
		private bool draging;
		private bool isRelease;

		protected override void Awake(){
				base.Awake();

				// 1ページの幅を取得
				var gridLayoutGroup = content.GetComponent<GridLayoutGroup>();
				// One page is one cell plus its spacing, for example 480 + 20 = 500.
				pageWidth = gridLayoutGroup.cellSize.x + gridLayoutGroup.spacing.x;
				draging = false;
		}

		private void Update()
		{
				// Any horizontal speed, from dragging or from inertia, marks the content as moving
				// until the next snap.
				if (Mathf.Abs(velocity.x) > 0f && !draging)
				{
						draging = true;
				}
				if (draging)
				{
						if (Mathf.Abs(velocity.x) <= STOP_INERTIA_SPEED && isRelease)
						{
								// Each distance compares the absolute x with a page's offset. With
								// pageWidth 500 and x = -620 the distances are 620, 120, 380 and
								// 880, so the second page wins and PageMove(-1) sets x to -500.
								float distanceRoomLiving = Mathf.Abs((int)PargeNum.RoomLiving * pageWidth - Mathf.Abs(content.anchoredPosition.x));
								float distanceRoomChild = Mathf.Abs((int)PargeNum.RoomChild * pageWidth - Mathf.Abs(content.anchoredPosition.x));
								float distanceRoomStudy = Mathf.Abs((int)PargeNum.RoomStudy * pageWidth - Mathf.Abs(content.anchoredPosition.x));
								float distanceRoomJapanese = Mathf.Abs((int)PargeNum.RoomJapanese * pageWidth - Mathf.Abs(content.anchoredPosition.x));

								float distance = Mathf.Min(distanceRoomLiving, distanceRoomChild, distanceRoomStudy, distanceRoomJapanese);

								// On a tie, the earlier page in this chain wins.
								if (distanceRoomLiving == distance)
								{
										PageMove((int)PargeNum.RoomLiving);
								}
								else if (distanceRoomChild == distance)
								{
										PageMove((int)PargeNum.RoomChild * -OUT_PAGE_MAX);
								}
								else if (distanceRoomStudy == distance)
								{
										PageMove((int)PargeNum.RoomStudy * -OUT_PAGE_MAX);

								}
								else
								{
										PageMove((int)PargeNum.RoomJapanese * -OUT_PAGE_MAX);
								}
								draging = false;
								// Clearing the velocity stops inertia from carrying the content
								// away from the snapped position.
								velocity = Vector2.zero;
						}
				}
		}

		private enum PargeNum
		{
				RoomLiving,
				RoomChild,
				RoomStudy,
				RoomJapanese
		}

		private void PageMove(int indexNum)
		{
				pageIndex = indexNum;
				destX = pageIndex * pageWidth;
				content.anchoredPosition = new Vector2(destX, content.anchoredPosition.y);
				prevPageIndex = pageIndex;
		}

		public override void OnBeginDrag(PointerEventData eventData)
		{
				base.OnBeginDrag(eventData);
				isRelease = false;
		}

		public override void OnEndDrag(PointerEventData eventData)
		{
				base.OnEndDrag(eventData);
				isRelease = true;
		}

		private void FeedPage(int index)
		{
				destX = index * pageWidth;
				content.anchoredPosition = new Vector2(destX, content.anchoredPosition.y);
		}

		public int GetIndex()
		{
				return pageIndex;
		}
		public void SetIndex(int index)
		{
				pageIndex = index;
				FeedPage(index);
		}
}
