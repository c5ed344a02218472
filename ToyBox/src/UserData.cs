using System.Collections.Generic;

/// <summary>
/// ログイン中のユーザーの情報
/// </summary>
public class UserData : Singleton<UserData>
{
    /// <summary>
    /// API通信に使う認証情報
    /// </summary>
    public UserInfo userInfo;

    /// <summary>
    /// このログイン中に表示したチュートリアル
    /// </summary>
    public UserTutorialInfo userTutorialInfo;

    /// <summary>
    /// タイトル画面の表示に使う情報
    /// </summary>
    public UserTitleData userTitleData;

    /// <summary>
    /// user/getuserstatus で取得したステータス
    /// </summary>
    public UserStatus userStatus;

    /// <summary>
    /// 図鑑の情報(user/getbookinfo の順)
    /// </summary>
    public List<UserCollectionData> userCollectionData;
}
