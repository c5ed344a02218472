/*
 * Asks the player whether to fight the boss. On opening it fills the three texts from the
 * properties and wires both buttons to record the choice and hide. The choice reaches the
 * registered callback only after the modal has closed. SetCallBack and the three properties should
 * be set before the modal is shown.
 */
using System;
using ToyBox;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ボスと戦うかを決めるモーダル。自分のほこりの数と、ボスの名前とほこりの数を表示する
/// </summary>
public class BattleReadyModal : ModalController
{
    [SerializeField, Header("戦うボタン")]
    UIButton battleButton;

    [SerializeField, Header("戦わないボタン")]
    UIButton cancelButton;

    [SerializeField, Header("自分のほこりの数")]
    Text buddyPowerText;

    [SerializeField, Header("ボスの名前")]
    Text enemyNameText;

    [SerializeField, Header("ボスのほこりの数")]
    Text enemyPowerText;

    /// <summary>
    /// 戦うボタンが押された時だけtrue。それ以外で閉じた時は戦わない
    /// </summary>
    bool isBattle;

    Action<bool> resultCallBack;

    public int BuddyPower { get; set; }
    public string EnemyName { get; set; }
    public int EnemyPower { get; set; }

    protected override void OnBeforeOpen()
    {
        buddyPowerText.text = BuddyPower.ToString();
        enemyNameText.text = EnemyName;
        enemyPowerText.text = EnemyPower.ToString();

        // Both buttons are initialized again on every open, each with a lambda that passes its
        // fixed true or false into OnButtonClick.
        battleButton.Initialize(new ButtonAction(ButtonEventTrigger.OnClick, () => OnButtonClick(true)));
        cancelButton.Initialize(new ButtonAction(ButtonEventTrigger.OnClick, () => OnButtonClick(false)));
    }

    protected override void OnAfterClose()
    {
        // 閉じ終わってから結果を渡すので、次のフェーズはモーダルが消えた後に始まる
        if (resultCallBack != null)
        {
            resultCallBack(isBattle);
        }
    }

    /// <summary>
    /// ボタンをクリックした時にコールされる
    /// </summary>
    /// <param name="isBattle">戦うならtrue</param>
    private void OnButtonClick(bool isBattle)
    {
        // The choice is stored before Hide, so the value is already in place when OnAfterClose
        // reads it.
        this.isBattle = isBattle;
        Hide();
    }

    /// <summary>
    /// 戦うか(true)戦わないか(false)を受け取るコールバックを登録する
    /// </summary>
    public void SetCallBack(Action<bool> resultCB)
    {
        resultCallBack = resultCB;
    }
}
