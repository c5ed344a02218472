/*
 * Shows offGraphic only while the Toggle on the same object is off. It syncs once in Start and
 * again on every value change.
 */
using UnityEngine;
using ToyBox;

public class SearchPageScrollImage : MonoBehaviour {

		[SerializeField]
		private UnityEngine.UI.Graphic offGraphic;

		void Start () {
				var indicator = GetComponent<UnityEngine.UI.Toggle>();
				indicator.onValueChanged.AddListener((value) => this.OnValueChanged(value));
				this.offGraphic.enabled = indicator.isOn == false;
		}

		private void OnValueChanged(bool isOn)
		{
				if (this.offGraphic != null)
				{
						this.offGraphic.enabled = isOn == false;
				}
		}
}
