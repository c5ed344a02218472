/// <summary>
/// API通信に使うユーザーの認証情報
/// </summary>
public class UserInfo
{
    private int userId;
    private string uuid;
    private string authToken;

    public string AuthToken { get { return authToken; } }

    public UserInfo(int userId, string uuid, string authToken)
    {
        this.userId = userId;
        this.uuid = uuid;
        this.authToken = authToken;
    }
}
