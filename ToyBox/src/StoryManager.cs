/*
 * Holds the story part prefabs, the per-part fade settings and the background sprite names, all
 * indexed by story number. StoryFade calls DeleteStory, CreateStory and SetBackGround with the
 * same number to swap parts. Each spawned part finds the shared StoryTextController through
 * GetTextController on its parent.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoryManager : MonoBehaviour
{
    [SerializeField] StoryTextController textController;
    [SerializeField] GameObject[] storyPrefabs;
    [SerializeField] Image backGround;
    StoryFadeData storyFadeData;

    string[] backGroundNameList = new string[] { "back_01", "back_02", "back_03", "back_02", "back_04", "back_04", "back_05", "back_06", "back_02", "back_02", "back_02", "back_02", "back_07" };

    void Start()
    {
        storyFadeData = new StoryFadeData();
        // Each fade value is a grey level for the fade colour (0 is black, 1 is white). Both lists
        // are looked up with the index of the part just finished.
        storyFadeData.fadeColorList = new float[] { 0, 1, 0, 0, 0, 0, 0, 0, 1, 0, 0, 1 };
        storyFadeData.fadeSpeedList = new float[] { 0.05f, 0.05f, 0.05f, 0.02f, 0.05f, 0.05f, 0.05f, 0.05f, 0.05f, 0.05f, 0.05f, 0.05f };
    }

    public StoryTextController GetTextController()
    {
        return textController;
    }
    public void DeleteStory()
    {
        // Destroy takes effect at the end of the frame, so until then the old part stays child 0
        // next to the newly created one.
        Destroy(transform.GetChild(0).gameObject);
    }

    public float GetFadeColor(int storyNum)
    {
        return storyFadeData.fadeColorList[storyNum];
    }

    public float GetFadeSpeed(int storyNum)
    {
        return storyFadeData.fadeSpeedList[storyNum];
    }
    public void CreateStory(int storyNum)
    {
        GameObject newStory = Instantiate(storyPrefabs[storyNum],transform.position, Quaternion.identity, transform);
    }

    public void SetBackGround(int storyNum)
    {
        // Loads the sprite from the Resources path Story/Images/ plus the listed name. If nothing
        // matching is found, the cast yields null.
        backGround.sprite = Resources.Load("Story/Images/" + backGroundNameList[storyNum], typeof(Sprite)) as Sprite;
    }

    //構造体クラス
    public class StoryFadeData
    {
        public float[] fadeColorList;
        public float[] fadeSpeedList;
    }
}
