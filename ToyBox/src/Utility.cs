/*
 * Converts loosely typed values, such as entries of a parsed JSON dictionary, by parsing their
 * ToString text. Null gives a default everywhere; bad text gives a default in the date, bool, int
 * and float converters but throws from short, long and ulong.
 */
using UnityEngine;
using System.Collections.Generic;

public class Utility
{
    /// <summary>
    /// 文字列の日付時刻オブジェクトに変換
    /// </summary>
    /// <param name="i_date_str">文字列の日付時刻</param>
    public static System.DateTime ChangeDateTime(string i_date_str)
    {
        try
        {
            // Null input and text DateTime.Parse rejects both yield the current local time.
            if (i_date_str == null)
            {
                return System.DateTime.Now;
            }

            return System.DateTime.Parse(i_date_str);
        }
        catch
        {
            return System.DateTime.Now;
        }
    }

    /// <summary>
    /// bool型に変換
    /// </summary>
    public static bool ChangeBoolItem(object i_jsn)
    {
        if (i_jsn == null)
        {
            return false;
        }

        try
        {
            // Only text that parses as the integer 1 is true: "1" gives true, while "true" parses
            // to 0 and gives false.
            return ChangeIntItem(i_jsn) == 1;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// 文字列に変換
    /// </summary>
    public static string ChangeStringItem(object i_jsn)
    {
        if (i_jsn == null)
        {
            return string.Empty;
        } else
        {
            return i_jsn.ToString();
        }
    }

    /// <summary>
    /// Short型に変換
    /// </summary>
    public static short ChangeShortItem(object i_jsn)
    {
        if (i_jsn == null)
        {
            return 0;
        } else
        {
            // No catch here: non-numeric text or a value outside short range throws.
            return short.Parse(i_jsn.ToString());
        }
    }

    /// <summary>
    ///  int型に変換
    /// </summary>
    public static int ChangeIntItem(object i_jsn)
    {
        try
        {
            if (i_jsn == null)
            {
                return 0;
            }
            else
            {
                // Decimal text such as "3.5" or a number beyond int range fails to parse and
                // yields 0.
                return int.Parse(i_jsn.ToString());
            }
        }
        catch
        {
            return 0;
        }
    }

    /// <summary>
    ///  long型に変換
    /// </summary>
    public static long ChangeLongItem(object i_jsn)
    {
        if (i_jsn == null)
        {
            return 0;
        }
        else
        {
            // Bad or out-of-range text throws, as in the short converter.
            return long.Parse(i_jsn.ToString());
        }
    }

    /// <summary>
    ///  unsigned long型に変換
    /// </summary>
    public static ulong ChangeUlongItem(object i_jsn)
    {
        if (i_jsn == null)
        {
            return 0;
        }
        else
        {
            // Negative text such as "-1" throws instead of wrapping.
            return ulong.Parse(i_jsn.ToString());
        }
    }

    /// <summary>
    ///  float型に変換
    /// </summary>
    public static float ChangeFloatItem(object i_jsn)
    {
        if (i_jsn == null)
        {
            return 0;
        }

        try
        {
            return float.Parse(i_jsn.ToString());
        }
        catch
        {
            return 0;
        }
    }

    public static string GetCommonCode(object obj)
    {
        // obj must be a Dictionary<string, object>; a missing "common" key gives null, while a
        // "common" entry without "code" throws.
        Dictionary<string, object> hresults = obj as Dictionary<string, object>;
        if (hresults.ContainsKey("common"))
        {
            Dictionary<string, object> common = hresults["common"] as Dictionary<string, object>;
            return common["code"].ToString();
        }
        return null;
    }
}
