/// <summary>
/// MonoBehaviour ではないクラスのシングルトン。初めて参照した時に作る。
/// </summary>
public class Singleton<T> where T : class, new()
{
    /// <summary>
    /// Each T has its own static field, so Singleton&lt;UserData&gt;.Instance returns the same
    /// UserData once it has been made.
    /// </summary>
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new T();
            }
            return instance;
        }
    }
}
