/*
 * Reveals each story line character by character over length × interval seconds. A first tap
 * completes the line. Once the part's animation has called OnNextStory, a later tap asks StoryFade
 * to change parts, and after the fade StoryFade calls NextLine to load the next line. After the
 * last line, the tap hands over to StorySceneController. currentLine stays one past the line on
 * screen and also indexes StoryManager's prefabs.
 */
using UnityEngine;
using UnityEngine.UI;
using ToyBox;

public class StoryTextController : MonoBehaviour
{
    [SerializeField] StorySceneController storySceneController;
    [SerializeField] Text storyText;
    [SerializeField] StoryFade storyFade;
    [SerializeField] UIButton button;
    [SerializeField] StoryManager storyManager;
    [SerializeField] GameObject TapIcon;
    int currentLine = 0;
    float timeUntilDisplay;

    string[] stories = new string[]{
        "ある夜、一軒のおうちにひそかに流れ星が落ちました。\nそしてそのおうちで小さな小さな奇跡がおきたのです。",
        "流れ星はその不思議な力で家中にある「ほこり」に\n命を吹き込みました。",
        "星に命を吹き込まれたほこりは、様々な「ほこるん」\nになりました。ほこるんはこの家の色々な物や人から\n影響を受け、それぞれふしぎな個性を持っていました。",
        "ほこるんたちはほこりらしく家のかたすみで\n静かにひっそりと・・・。\nそしてみんないっしょにたのしく暮らしていました。",
        "しかし・・・\n平和は長くは続かなかったのです。",
        "彼らの天敵である「おそうじロボ」が現れたのです。\nおそうじロボはこの家の住人が趣味でつくった\nおそうじ専用ロボットでほこりやごみが大嫌いでした。",
        "おそうじロボは一斉に家のそうじをはじめ、\nほこるんたちを次々と吸い込んでしまいました。\n",
        "ほこるんは必死におそうじロボから逃げまどい、\n家中にちりぢりになって隠れてしまいました。",
        "ひとりぼっちが悲しくて泣いているほこるんがいます。\n彼が主人公のほこるん。見た目はそんなに個性はありませんでしたが、とにかくみんなのことが大好きでした。",
        "来る日も来る日も思い出すのは\nみんなと過ごしたゆるゆるでたのしい日々のこと。",
        "・・・・・・",
        "時がたち、彼はついに決意しました。\nちりぢりになった仲間たちを集め、おそうじロボに立ち向かうことを。",
        "そうと決まればさあ出発です。\nたのしい日々を取り戻すため、なかまたちをみつける旅に向かいましょう！"
    };

    [SerializeField] float interval = 0.05f;
    string currentText = string.Empty;
    float timeElapsed = 1f;
    int lastUpdateCharacter = -1;
    bool skipFlag;
    bool nextStoryFlag;
    Color fadeColor;
    bool fadeFlag;
    void Start()
    {
        fadeFlag = true;
        skipFlag = false;
        nextStoryFlag = false;
        InitializeLine();

        button.Initialize(new ButtonAction(ButtonEventTrigger.OnClick, SetNext));
    }

    void Update()
    {
        if (!skipFlag)
        {
            // The elapsed fraction of the reveal time, clamped to 0..1, times the text length. For
            // 40 characters at 0.05 s each, 20 characters show after one second and all after two.
            int displayCharacterCount = (int)(Mathf.Clamp01((Time.time - timeElapsed) / timeUntilDisplay) * currentText.Length);

            // The Text is rewritten only when the visible count changes, not every frame.
            if (displayCharacterCount != lastUpdateCharacter)
            {
                storyText.text = currentText.Substring(0, displayCharacterCount);
                lastUpdateCharacter = displayCharacterCount;
            }
        }
    }

    void InitializeLine()
    {
        currentText = stories[currentLine];
        currentLine++;
        timeUntilDisplay = currentText.Length * interval;
        timeElapsed = Time.time;
        lastUpdateCharacter = -1;

        AudioManager.Instance.RegisterBgm("story1");
        AudioManager.Instance.PlayBgm(0.7f);
    }

    void SetNext()
    {
        // Advancing needs the whole line on screen and permission from OnNextStory; otherwise a
        // tap only completes the line.
        if (storyText.text.Length >= currentText.Length && nextStoryFlag)
        {
            //次のストーリーパートがなくなった時
            if (stories.Length <= currentLine)
            {
                storySceneController.SearchGameSceneTransition();
            }
            //次が存在したら
            else if(fadeFlag)
            {
                float fadeColor = storyManager.GetFadeColor(currentLine - 1);
                // Alpha starts at 0 so the fade begins from a clear image.
                storyFade.SetFadeColor(new Color(fadeColor, fadeColor, fadeColor,0));
                storyFade.SetFadeSpeed(storyManager.GetFadeSpeed(currentLine - 1));
                storyFade.StartFadeOut(currentLine);
                // Stops further taps from starting another fade until NextLine sets fadeFlag
                // again.
                fadeFlag = false;
            }

        }
        else if(!skipFlag)
        {
            storyText.text = currentText;
            // skipFlag stops Update from overwriting the completed line with the partial reveal.
            skipFlag = true;
            lastUpdateCharacter = currentText.Length;
        }
    }

    //ストーリーのアニメーションが終わったら、切り替えの処理をしていいよ許可
    public void OnNextStory()
    {
        nextStoryFlag = true;
        TapIcon.SetActive(true);
    }
    //つぎの文へ
    public void NextLine()
    {
        //次の文がまだあれば
        if (stories.Length > currentLine)
        {
            // Music is picked before currentLine is incremented, so it matches the index of the
            // line about to show.
            StorySoundController(currentLine);
            currentText = stories[currentLine];
            currentLine++;
            //各メンバーの初期化処理
            timeUntilDisplay = currentText.Length * interval;
            timeElapsed = Time.time;
            lastUpdateCharacter = -1;
            skipFlag = false;
            // The new part must call OnNextStory again before taps can advance.
            nextStoryFlag = false;
            fadeFlag = true;
            TapIcon.SetActive(false);
        }
    }

    public void StorySoundController(int carrentLine)
    {
        switch (currentLine)
        {
            case 2:
                AudioManager.Instance.StopBgm(0.7f);
                AudioManager.Instance.RegisterBgm("title");
                AudioManager.Instance.PlayBgm(0.7f);
                break;
            case 4:
                AudioManager.Instance.StopBgm(1.0f);
                break;
            case 5:
                AudioManager.Instance.RegisterBgm("story3");
                AudioManager.Instance.PlayBgm(0.7f);
                break;
            case 10:
                AudioManager.Instance.StopBgm(1.0f);
                break;
            case 12:
                AudioManager.Instance.RegisterBgm("story4");
                AudioManager.Instance.PlayBgm(0.7f);
                break;
            default:
                break;
        }
    }

}
