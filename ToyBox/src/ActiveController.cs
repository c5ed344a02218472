/*
 * Hides the target at start and shows it once the trigger object's Image reaches full opacity;
 * nothing here hides it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActiveController : MonoBehaviour
{
    //消えているものたちを格納する変数意見
    [SerializeField] GameObject target;
    [SerializeField] GameObject triggerObject;
    private Image image;

    void Start()
    {
        target.SetActive(false);
        image = triggerObject.GetComponent<Image>();
    }

    void Update()
    {
        if (image.color.a >= 1.0f)
        {
            target.SetActive(true);
        }
    }
}
