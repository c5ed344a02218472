/*
 * Builds the help screen. The back button returns to the search game scene, and one clone of the
 * hidden topic button is made for each HelpTopicData entry. Tapping a clone spawns a help modal
 * for that topic. The screen fades in only after all the buttons exist.
 */
using ToyBox;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ヘルプSceneを管理するクラス
/// </summary>
public class HelpSceneController : SceneController
{
    [SerializeField]
    private UIButton backButton = null;

    [SerializeField]
    [Header("トピックボタンのひな形(非表示、同じ親に並べる)")]
    private UIButton topicButton = null;

    [SerializeField]
    private GameObject helpModal = null;

    protected override void OnSceneLoad()
    {
        backButton.Initialize(new ButtonAction(ButtonEventTrigger.OnClick, () => SceneTransition(GameScene.SearchGame)));

        // One button per topic, in the data's order, labelled with its title.
        var topics = ScriptableObjectBase<HelpTopicData>.Instance.HelpTopics;
        for (int i = 0; i < topics.Count; i++)
        {
            var topic = topics[i];
            // Cloning under the template's parent places each button beside it, while the template
            // itself stays hidden and unwired.
            var button = Instantiate(topicButton, topicButton.transform.parent);
            button.name = "Topic" + (i + 1);
            button.gameObject.SetActive(true);
            button.GetComponentInChildren<Text>().text = topic.Title;
            // topic is declared inside the loop, so each lambda keeps its own entry rather than
            // the last one.
            button.Initialize(new ButtonAction(ButtonEventTrigger.OnClick, () => OpenHelpModal(topic)));
        }

        ExecSceneFadeIn();
    }

    private void OpenHelpModal(HelpTopicData.HelpTopicInfo topic)
    {
        // A new modal is made on every tap, so helpModal must carry a HelpModal component.
        var modal = Instantiate(helpModal).GetComponent<HelpModal>();
        modal.topicInfo = topic;
        modal.Show();
    }
}
