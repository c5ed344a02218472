/*
 * Fills the room-information modal for one stage: its name, the user's found/total count, the win
 * count, and one button per key character up to the number of buttons. Tapping an unowned key
 * character passes its data to the callback from Initialize, and owned ones are ignored.
 * inputGuard is hidden once the modal opens and is toggled from outside while an ad plays.
 */
using System;
using System.Collections.Generic;
using ToyBox;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ToyBox.ModalControllerを継承した、部屋情報モーダルを管理するクラス
/// </summary>
public class RoomInformationModal : ModalController
{
    [SerializeField]
    [Header("ステージ名表示テキスト")]
    private Text stageNameText = null;
    [SerializeField]
    [Header("ステージコンプ率表示テキスト")]
    private Text discoveryCountText = null;
    [SerializeField]
    [Header("累計勝利数の表示テキスト")]
    private Text winCountText = null;
    [SerializeField]
    [Header("鍵キャラ表示一覧")]
    private List<KeyCharaRumorButton> keyCharacters = null;

    [SerializeField]
    [Header("広告表示用の入力防止パネル")]
    private GameObject inputGuard = null;

    /// <summary>
    /// Set in Initialize and called from OnKeyCharaSelected.
    /// </summary>
    private Action<CharacterData.CharaData> onKeyCharaButton = null;

    /// <summary>
    /// Modal開いた後の前処理
    /// </summary>
    protected override void OnAfterOpen()
    {
        // The guard starts hidden so the modal accepts input as soon as it is open.
        SetEnableInputGuard(false);
    }

    /// <summary>
    /// 部屋情報モーダルを開く前の初期化
    /// </summary>
    public void Initialize( int stageNum , int winCount , List<KeyCharacterInfo> keyCharacterInfo , Action<CharacterData.CharaData> onKeyCharaButton)
    {
        this.onKeyCharaButton = onKeyCharaButton;

        //ステージ名
        stageNameText.text = ScriptableObjectBase<GameStageData>.Instance.GetStageInfo(stageNum).StageName;

        //ユーザー取得率
        if(ScriptableObjectBase<GameStageData>.Instance.StageMaxNum < stageNum)
        {
            // A stage number above StageMaxNum shows dashes and hides every key-character button
            // instead of reading the rate list.
            ShowErrorView();
            return;
        }
        // stageNum is 1-based here. Stage 1 reads userPossessionRate[0] and gives text such as
        // "12/30".
        var rate = Singleton<UserData>.Instance.userStatus.userPossessionRate[stageNum - 1];
        discoveryCountText.text = rate.userCharaNum + "/" + rate.stageCharaNum;

        //累計勝利数
        winCountText.text = winCount.ToString();

        //鍵キャラ表示
        if(stageNum == ScriptableObjectBase<GameStageData>.Instance.StageMaxNum)
        {
            //最終ステージの鍵キャラは0個なので、鍵キャラの箇所表示しない
            foreach(var charaButton in keyCharacters)
            {
                // The last stage hides every key button, and its keyCharacterInfo is never read.
                charaButton.gameObject.SetActive(false);
            }
            return;
        }

        for(int i = 0; i < keyCharacters.Count; i++)
        {
            // Buttons beyond the end of keyCharacterInfo are left uninitialised. For example, 3
            // buttons with 2 infos sets up buttons 0 and 1 only.
            if(keyCharacterInfo.Count <= i)
            {
                //うわさの数より、鍵キャラの数が少ない場合は終了
                break;
            }

            var charaButton = keyCharacters[i];
            charaButton.Initialize(keyCharacterInfo[i], OnKeyCharaSelected );
        }
    }

    private void ShowErrorView()
    {
        foreach (var keyChara in keyCharacters)
        {
            keyChara.gameObject.SetActive(false);
        }

        discoveryCountText.text = "-";
        winCountText.text = "-";
    }

    /// <summary>
    /// 鍵キャラうわさボタンが選択された時の処理
    /// </summary>
    /// <param name="charaId"></param>
    private void OnKeyCharaSelected(int charaId , bool isPossession )
    {
        if(isPossession)
        {
            //取得済みなら何もしない
            return;
        }

        // The id is resolved to the full character data before the callback runs.
        onKeyCharaButton(CharacterData.Instance.GetCharaData(charaId));
    }

    /// <summary>
    /// 広告再生時に操作するのを防ぐ入力防止パネルのアクティブ情報操作
    /// </summary>
    /// <param name="isEnable"></param>
    public void SetEnableInputGuard(bool isEnable)
    {
        // MenuModalManager passes this method as its ad-showing callback, raising the guard before
        // the ad and lowering it afterwards.
        inputGuard.SetActive(isEnable);
    }
}
