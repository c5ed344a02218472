/*
 * Plain holder for the user's status values, with two nested record types that go into its lists,
 * which start empty rather than null. It has no logic of its own.
 */
using System.Collections.Generic;

/// <summary>
/// ユーザーのステータス(user/getuserstatus)
/// </summary>
public class UserStatus
{
    /// <summary>
    /// ステージごとのキャラ取得数
    /// </summary>
    public class PossessionRate
    {
        public int stageId;
        /// <summary>
        /// stageCharaNum counts the stage's characters and userCharaNum counts how many of them the
        /// user owns.
        /// </summary>
        public int stageCharaNum;
        public int userCharaNum;

        public PossessionRate(int stageId, int stageCharaNum, int userCharaNum)
        {
            this.stageId = stageId;
            this.stageCharaNum = stageCharaNum;
            this.userCharaNum = userCharaNum;
        }
    }

    /// <summary>
    /// 次の部屋を開ける鍵キャラと、その所持状態
    /// </summary>
    public class KeyCharaData
    {
        public int keyCharaId;
        /// <summary>
        /// True when the user owns keyCharaId.
        /// </summary>
        public bool possessionFlag;

        public KeyCharaData(int keyCharaId, bool possessionFlag)
        {
            this.keyCharaId = keyCharaId;
            this.possessionFlag = possessionFlag;
        }
    }

    //所持ほこり数
    public int userHokoriNum;
    //開放済みのステージ数
    public int userReleaseStageNum;
    //タイトル(探索)に使うステージ
    public int userTitleStageNum;
    //チュートリアルを終えたか
    public bool tutorialFlag;
    //ステージごとのキャラ取得数(ステージ1から順)
    public List<PossessionRate> userPossessionRate = new List<PossessionRate>();
    //鍵キャラの所持状態
    public List<KeyCharaData> keyCharaDatas = new List<KeyCharaData>();
}
