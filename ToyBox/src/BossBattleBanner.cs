/*
 * Plays out the boss fight result. On opening it shows both dust counts and the stage's boss
 * sprite with the result hidden. A coroutine then waits battleSeconds, reveals one of the win or
 * lose objects, and closes after resultSeconds. The caller fills BuddyPower, EnemyPower,
 * IsBuddyWin and CurrentStage, and the banner never compares the numbers itself.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

/// <summary>
/// ボス戦の演出を行うバナー。お互いのほこりの数を見せてから勝敗を表示する
/// </summary>
public class BossBattleBanner : BannerController
{
    [SerializeField]
    [Header("ほこり側のほこりの数")]
    private Text buddyPowerText;

    [SerializeField]
    [Header("ボス側のほこりの数")]
    private Text enemyPowerText;

    [SerializeField]
    [Header("ボスの画像")]
    private Image enemyImage;

    [SerializeField]
    private SpriteAtlas enemySpriteAtlas;

    /// <summary>
    /// ステージごとのボスのスプライト名(ステージID 1 が要素 0)
    /// </summary>
    [SerializeField]
    private string[] enemyTextureNames;

    [SerializeField]
    [Header("勝った時の表示")]
    private GameObject winObject;

    [SerializeField]
    [Header("負けた時の表示")]
    private GameObject loseObject;

    [SerializeField]
    [Header("勝敗を出すまでの秒数")]
    private float battleSeconds = 2.0f;

    [SerializeField]
    [Header("勝敗を表示する秒数")]
    private float resultSeconds = 2.0f;

    /// <summary>
    /// ほこり側のほこりの数
    /// </summary>
    public int BuddyPower { get; set; }

    /// <summary>
    /// ボス側のほこりの数
    /// </summary>
    public int EnemyPower { get; set; }

    /// <summary>
    /// ほこり側が勝ったか(引き分けはfalse)
    /// </summary>
    public bool IsBuddyWin { get; set; }

    /// <summary>
    /// ボスの画像を選ぶステージID
    /// </summary>
    public int CurrentStage { get; set; }

    protected override void OnBeforeOpen()
    {
        buddyPowerText.text = BuddyPower.ToString();
        enemyPowerText.text = EnemyPower.ToString();
        // Stage 1 uses enemyTextureNames[0]. The name is looked up in the atlas, so it must match
        // a sprite packed there.
        enemyImage.sprite = enemySpriteAtlas.GetSprite(enemyTextureNames[CurrentStage - 1]);

        // 勝敗は戦いの演出が終わるまで隠しておく
        winObject.SetActive(false);
        loseObject.SetActive(false);
    }

    protected override void OnAfterOpen()
    {
        StartCoroutine(PlayBattle());
    }

    /// <summary>
    /// 戦いの演出の後に勝敗を表示し、表示する秒数が過ぎたら閉じる
    /// </summary>
    private IEnumerator PlayBattle()
    {
        yield return new WaitForSeconds(battleSeconds);

        winObject.SetActive(IsBuddyWin);
        // A draw has IsBuddyWin false, so it shows the lose object.
        loseObject.SetActive(!IsBuddyWin);

        // Yielding HideAfter runs it inside this coroutine, so the close comes only after the
        // result has been shown.
        yield return HideAfter(resultSeconds);
    }
}
