/*
 * Holds the title screen's stage and the owned character IDs. The stage is fixed at construction,
 * while the list is stored as passed and stays public.
 */
using System.Collections.Generic;

/// <summary>
/// タイトル画面に表示する情報(user/title)
/// </summary>
public class UserTitleData
{
    private int stageNum;

    /// <summary>
    /// タイトルに表示するステージ
    /// </summary>
    public int StageNum { get { return stageNum; } }

    /// <summary>
    /// 所持しているキャラのID
    /// </summary>
    public List<int> possessionCharaId;

    public UserTitleData(int stageNum, List<int> possessionCharaId)
    {
        this.stageNum = stageNum;
        this.possessionCharaId = possessionCharaId;
    }
}
