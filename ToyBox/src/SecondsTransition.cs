/*
 * After waitTime seconds it lets the story advance by calling OnNextStory on the text controller
 * taken from the parent StoryManager.
 */
using UnityEngine;
public class SecondsTransition : MonoBehaviour
{
    [SerializeField] float waitTime;
    private StoryTextController textController;

    void Start()
    {
        textController = transform.parent.GetComponent<StoryManager>().GetTextController();
        Invoke("TransitionStory", waitTime);
    }

    public void TransitionStory()
    {
        textController.OnNextStory();
    }
}
