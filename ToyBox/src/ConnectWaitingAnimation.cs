/*
 * Fills an Image in a repeating sweep that restarts from empty on each enable. One fill takes one
 * second, so after 1.25 s the image shows 0.25.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConnectWaitingAnimation : MonoBehaviour
{
    [SerializeField] Image image;

    float fillRate;

    private void OnEnable()
    {
        //有効化時に初期化する
        fillRate = 0;

        image.fillAmount = 0;
    }

    private void Update()
    {
        //時間分、足す
        fillRate += Time.deltaTime;
        //繰り返す
        image.fillAmount = Mathf.Repeat(fillRate, 1);
    }
}
