/// <summary>
/// API通信に使うユーザーの認証情報
/// </summary>
public class UserInfo
{
    private string authToken;

    public string AuthToken { get { return authToken; } }

    // userId と uuid はどこからも読まれないので持たない
    public UserInfo(int userId, string uuid, string authToken)
    {
        this.authToken = authToken;
    }
}
