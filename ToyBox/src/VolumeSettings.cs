/*
 * Slider callbacks that apply the BGM and SE volume to the AudioManager and save the resulting
 * value in PlayerPrefs under separate keys.
 */
using UnityEngine;
using ToyBox;
using UnityEngine.UI;

public class VolumeSettings : MonoBehaviour{
		[SerializeField]
		private Slider bgmSlider;
		[SerializeField]
		private Slider seSlider;

		public void SetBgmVolume()
		{
				AudioManager.Instance.BgmVolume = bgmSlider.value;
				PlayerPrefs.SetFloat("localBgmVolume", AudioManager.Instance.BgmVolume);
		}


		public void SetSeVolume()
		{
				AudioManager.Instance.SeVolume = seSlider.value;
				PlayerPrefs.SetFloat("localSeVolume", AudioManager.Instance.SeVolume);
		}

}
