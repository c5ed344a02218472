using System.Collections.Generic;

/// <summary>
/// List をスタックのように使うための拡張
/// </summary>
public static class ListExtensions
{
    /// <summary>
    /// 末尾に追加する
    /// </summary>
    public static void Push<T>(this List<T> list, T item)
    {
        list.Add(item);
    }

    /// <summary>
    /// 末尾を取り除いて返す
    /// </summary>
    public static T Pop<T>(this List<T> list)
    {
        int last = list.Count - 1;
        T item = list[last];
        list.RemoveAt(last);
        return item;
    }
}
