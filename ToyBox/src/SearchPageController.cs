/*
 * Turns its Toggle on only while the scroll view shows its page. Page indices run 0 to -3, so
 * index -2 matches myIndicatorNum 2.
 */
using UnityEngine;
using ToyBox;

public class SearchPageController : MonoBehaviour {

		[SerializeField]
		private PageScrollRect pageScrollRect;

		[SerializeField]
		int myIndicatorNum;
		int selectedPageNum;

		UnityEngine.UI.Toggle indicator;

		void Start () {
				this.indicator = GetComponent<UnityEngine.UI.Toggle>();
		}
		
		void Update () {
				int pageIndex = pageScrollRect.GetIndex();
				this.selectedPageNum = pageIndex * -1;
				this.indicator.isOn = 
						this.selectedPageNum == this.myIndicatorNum;
		}
}
