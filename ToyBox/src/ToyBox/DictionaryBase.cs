/*
 * Keeps key/value pairs in a serialized list that the inspector can edit, and builds a Dictionary
 * from that list on first access.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// インスペクターで編集できる辞書。シリアライズされたペアの一覧から Dictionary を作る。
/// </summary>
[Serializable]
public class DictionaryBase<TKey, TValue, TPair> where TPair : KeyAndValue<TKey, TValue>
{
    [SerializeField]
    private List<TPair> list = new List<TPair>();

    /// <summary>
    /// It is not serialized, so it is null again after loading and gets rebuilt from list. Once
    /// built, it does not see later changes to list.
    /// </summary>
    [NonSerialized]
    private Dictionary<TKey, TValue> dictionary;

    /// <summary>
    /// 初めて参照した時に一覧から作る(同じキーは後のものが勝つ)
    /// </summary>
    public Dictionary<TKey, TValue> Dictionary
    {
        get
        {
            if (dictionary == null)
            {
                dictionary = new Dictionary<TKey, TValue>();
                foreach (var pair in list)
                {
                    dictionary[pair.Key] = pair.Value;
                }
            }
            return dictionary;
        }
    }
}

/// <summary>
/// DictionaryBase の1組
/// </summary>
[Serializable]
public class KeyAndValue<TKey, TValue>
{
    public TKey Key;
    public TValue Value;

    public KeyAndValue(TKey key, TValue value)
    {
        Key = key;
        Value = value;
    }
}
