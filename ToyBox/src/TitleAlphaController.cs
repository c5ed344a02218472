/*
 * Fades this Image in once the trigger Image's alpha reaches opacity, keeping this Image's own
 * RGB. Alpha grows by speed per second while the trigger stays at or above the threshold, so a
 * speed of 0.5 reaches 1 after 2 s.
 */
using UnityEngine;
using UnityEngine.UI;

public class TitleAlphaController : MonoBehaviour
{
    public GameObject triggerObject;
    Image triggerImage;

    //上昇が開始される不透明度
    [SerializeField] float opacity;
    //不透明化する速さ
    [SerializeField] float speed;

    float alpha;
    Image image;
    float red, green, blue;

    void Start()
    {
        alpha = 0;
        triggerImage = triggerObject.GetComponent<Image>();
        image = GetComponent<Image>();
        red = image.color.r;
        green = image.color.g;
        blue = image.color.b;
    }

    void Update()
    {
        //開始側の不透明度が一定以上になったら再生
        if (triggerImage.color.a >= opacity)
        {
            alpha += Time.deltaTime * speed;
            // Until the trigger first reaches the threshold, the Image keeps its Inspector alpha;
            // the first write replaces that alpha with a value near 0.
            image.color = new Color(red, green, blue, alpha);
        }
    }
}
