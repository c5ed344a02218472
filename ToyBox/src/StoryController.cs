/*
 * Relays OnEndAnimation to the parent StoryManager's text controller, which lets the reader move
 * on to the next story part.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoryController : MonoBehaviour
{
    private StoryTextController textController;
    void Start()
    {
        textController = transform.parent.GetComponent<StoryManager>().GetTextController();
    }

    public void OnEndAnimation()
    {
        textController.OnNextStory();
    }
}
