/*
 * Sets the BGM and SE sliders to AudioManager's current volumes when OnInitialize is called.
 */
using UnityEngine;
using UnityEngine.UI;
using ToyBox;

public class ConfigurationModal : ModalController
{

    [SerializeField] Slider bgmValue, seValue;

    public void OnInitialize()
    {
        //最初のSliderのValueのセットをする
        bgmValue.value = AudioManager.Instance.BgmVolume;
        seValue.value = AudioManager.Instance.SeVolume;
    }
}
