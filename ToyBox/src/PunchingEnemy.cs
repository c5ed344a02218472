/*
 * Two seconds after it starts, this tweens the _Scale float on a private copy of the punching
 * material up to 0.2 over five seconds. During the tween it shakes a UI object from side to side.
 * When the tween completes, it resets the shake and tells the story text controller that the
 * reader may advance.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class PunchingEnemy : MonoBehaviour
{
    [SerializeField] Image punchingImage;
    [SerializeField] Material punchingMaterial;

    [SerializeField] float shakeRange;
    [SerializeField] float shakeSpeed;
    [SerializeField] GameObject shakeObject;

    [SerializeField] float OpenTime;
    [SerializeField] float hollScale;

    private const string SCALE_KEY = "_Scale";
    private StoryTextController textController;
    private StorySceneController storySceneController;
    private bool shakingFlag;

    //Shake
    private RectTransform shakeRectTransform;
    private Vector3 shakeVec;
    void Start()
    {
        // Tweening a copy keeps the change off the shared material asset and off any other Image
        // that uses it.
        punchingImage.material = Instantiate(punchingMaterial);
        Invoke("StartMotion", 2.0f);
        shakingFlag = false;
        // Expects the parent to carry a StoryManager, as it does when StoryManager.CreateStory
        // instantiates this part under itself.
        textController = transform.parent.GetComponent<StoryManager>().GetTextController();

        //Shake
        shakeRectTransform = shakeObject.GetComponent<RectTransform>();
        shakeVec = new Vector3(shakeSpeed, 0, 0);
    }

    void Update()
    {
        if (shakingFlag)
        {
            // The step is per frame, and the direction flips only after x passes ±shakeRange. With
            // speed 5 and range 20, x reaches 25, turns back, and bottoms out at -25.
            shakeRectTransform.localPosition += shakeVec;
            if (shakeRectTransform.localPosition.x > shakeRange)
            {
                shakeVec = new Vector3(-shakeSpeed, 0, 0);
            }
            if (shakeRectTransform.localPosition.x < -shakeRange)
            {
                shakeVec = new Vector3(shakeSpeed, 0, 0);
            }
        }
    }

    public void EndAnimation()
    {
        textController.OnNextStory();
        //Shake
        shakeRectTransform.localPosition = Vector3.zero;
        shakingFlag = false;
    }

    private void StartMotion()
    {
        punchingImage.material.DOFloat(0.2f, SCALE_KEY, 5f).OnComplete(() => {
            EndAnimation();
        });
        StartShake();
    }
    private void StartShake()
    {
        shakingFlag = true;
    }
}
