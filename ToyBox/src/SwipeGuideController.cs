/*
 * Drives the left and right guide buttons of the page scroller. Update clamps the page index to
 * the range 0 to -3 and enables only the buttons that lead to an existing page. Left moves one
 * page toward 0 and right moves one page toward -3.
 */
using UnityEngine;
using UnityEngine.UI;
using ToyBox;

public class SwipeGuideController : MonoBehaviour {

		[SerializeField]
		private PageScrollRect pageScrollRect;

		[SerializeField]
		private Button leftGuide;
		private UIButton left;

		[SerializeField]
		private Button rightGuide;
		private UIButton right;

		int nowPageIndex;

		void Start () {
				left = leftGuide.GetComponent<UIButton>();
				right = rightGuide.GetComponent<UIButton>();
				left.Initialize(
					new ButtonAction(ButtonEventTrigger.OnClick, onLeftGuide)
					);
				right.Initialize(
					new ButtonAction(ButtonEventTrigger.OnClick, onRightGuide)
					);
		}
		
		void Update () {
				nowPageIndex = pageScrollRect.GetIndex();
				if(nowPageIndex > 0){
						pageScrollRect.SetIndex(0);
				}
				else if(nowPageIndex < -3){
						pageScrollRect.SetIndex(-3);
				}

				// These checks use the index read before clamping, so an index of 1 still counts
				// as the first page and disables left.
				if(nowPageIndex >=0){
						leftGuide.interactable = false;
						left.enabled = false;
						rightGuide.interactable = true;
						right.enabled = true;
				}
				else if(nowPageIndex <= -3){
						rightGuide.interactable = false;
						right.enabled = false;
						leftGuide.interactable = true;
						left.enabled = true;
				}
				else{
						leftGuide.interactable = true;
						rightGuide.interactable = true;
						left.enabled = true;
						right.enabled = true;
				}
		}


		void onLeftGuide(){
				// nowPageIndex holds the value from the latest Update, so -1 becomes 0.
				pageScrollRect.SetIndex(nowPageIndex+1);
		}

		void onRightGuide(){
				pageScrollRect.SetIndex(nowPageIndex-1);
		}

}
