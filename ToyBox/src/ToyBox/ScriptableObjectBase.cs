/*
 * Loads from Resources the asset for T at Define.DATA_PATH plus T's class name on first access,
 * and caches it in a static field per T.
 */
using UnityEngine;

/// <summary>
/// マスターデータ(ScriptableObject)の基底。Instance は Define.DATA_PATH + 型名 のアセットを一度だけ読み込む。
/// </summary>
public class ScriptableObjectBase<T> : ScriptableObject where T : ScriptableObject
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load<T>(Define.DATA_PATH + typeof(T).Name);
                // On failure the error is logged and null is returned, and the next access tries
                // to load again.
                if (instance == null)
                {
                    Debug.LogError("[ToyBox]データが見つかりません: " + Define.DATA_PATH + typeof(T).Name);
                }
            }
            return instance;
        }
    }
}
