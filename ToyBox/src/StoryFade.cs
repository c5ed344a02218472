/*
 * Runs a frame-by-frame fade of an image between story parts. StartFadeOut raises alpha by
 * fadeSpeed each frame up to 1, then swaps the story prefab and background for the stored index
 * and starts the fade-in. The fade-in lowers alpha to 0 and then starts the next text line.
 * SetFadeColor and SetFadeSpeed are called before StartFadeOut, as StoryTextController does.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StoryFade : MonoBehaviour
{
    [SerializeField] StoryManager storyManager;
    [SerializeField] Image fadeImage;
    [SerializeField] StoryTextController textController;
    private float fadeSpeed;
    private bool fadeOutFlag;
    private bool fadeInFlag;
    private int storyNum;
    void Start()
    {
        fadeSpeed = 0;
        fadeOutFlag = false;
        fadeInFlag = false;
        storyNum = 0;
    }
    void Update()
    {
        // FadeIn is checked after FadeOut, so a fade-in flagged by a finishing fade-out already
        // takes its first step in the same frame.
        if (fadeOutFlag)
        {
            FadeOut();
        }
        if (fadeInFlag)
        {
            FadeIn();
        }
    }
    private void FadeOut()
    {
        // Speed is alpha per frame, not per second: at 0.05, alpha goes from 0 to 1 in about 20
        // frames.
        if (fadeImage.color.a + fadeSpeed < 1)
        {
            fadeImage.color = new Color(fadeImage.color.r, fadeImage.color.g, fadeImage.color.b, fadeImage.color.a + fadeSpeed);
        }
        else
        {
            fadeImage.color = new Color(fadeImage.color.r, fadeImage.color.g, fadeImage.color.b, 1.0f);
            fadeOutFlag = false;
            StartFadeIn();
            // The parts are swapped while the image is fully opaque. DeleteStory removes the first
            // child of StoryManager, so the current part must be that child.
            storyManager.DeleteStory();
            storyManager.CreateStory(storyNum);
            storyManager.SetBackGround(storyNum);
        }
    }
    private void FadeIn()
    {
        if (fadeImage.color.a - fadeSpeed > 0)
        {
            fadeImage.color = new Color(fadeImage.color.r, fadeImage.color.g, fadeImage.color.b, fadeImage.color.a - fadeSpeed);
        }
        else
        {
            fadeImage.color = new Color(fadeImage.color.r, fadeImage.color.g, fadeImage.color.b, 0.0f);
            fadeInFlag = false;
            // Typing of the next line starts only once the image is fully clear.
            textController.NextLine();
        }
    }

    public void SetFadeColor(Color imageColor)
    {
        fadeImage.color = imageColor;
    }

    public void SetFadeSpeed(float speed)
    {
        fadeSpeed = speed;
    }

    public void StartFadeOut(int storyNum)
    {
        fadeOutFlag = true;
        this.storyNum = storyNum;
    }
    public void StartFadeIn()
    {
        fadeInFlag = true;
    }
}
