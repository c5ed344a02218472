/*
 * Stores ints, floats and bools as invariant-culture strings in PlayerPrefs and parses them back.
 * When the key is missing or its text does not parse, the caller's default is returned.
 */
using System.Globalization;
using UnityEngine;

/// <summary>
/// PlayerPrefsの型付きラッパー。値はすべて文字列で保存する(暗号化はしない)。
/// </summary>
public static class ProtectedPlayerPrefs
{
    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetString(key, value.ToString(CultureInfo.InvariantCulture));
    }

    public static int GetInt(string key, int defaultValue)
    {
        int value;
        return int.TryParse(PlayerPrefs.GetString(key, string.Empty), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
    }

    public static void SetFloat(string key, float value)
    {
        // The "R" format writes enough digits for the float to parse back to exactly the same
        // value.
        PlayerPrefs.SetString(key, value.ToString("R", CultureInfo.InvariantCulture));
    }

    public static float GetFloat(string key, float defaultValue)
    {
        float value;
        return float.TryParse(PlayerPrefs.GetString(key, string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
    }

    public static void SetBool(string key, bool value)
    {
        SetInt(key, value ? 1 : 0);
    }

    public static bool GetBool(string key, bool defaultValue)
    {
        // Only a stored 1 reads as true, so a stored 2 gives false, while a missing or unparsable
        // key gives defaultValue.
        return GetInt(key, defaultValue ? 1 : 0) == 1;
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    public static string GetString(string key, string defaultValue)
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }
}
