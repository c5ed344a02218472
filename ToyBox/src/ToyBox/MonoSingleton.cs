using UnityEngine;

/// <summary>
/// MonoBehaviour のシングルトン基底。
/// <para/>
/// Instance はシーン内にあればそれを、無ければ型名の GameObject を作って返す。
/// 2つ目以降は Awake で破棄する。DoesNotDestroyOnLoad が true ならシーンをまたいで残す。
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    // AddComponent の中で Awake が走り instance が入る
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// シーン読み込みで破棄しないか
    /// </summary>
    protected virtual bool DoesNotDestroyOnLoad => false;

    protected virtual void Awake()
    {
        if (instance == null)
        {
            instance = (T)this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }

        if (DoesNotDestroyOnLoad)
        {
            DontDestroyOnLoad(gameObject);
        }
    }
}
