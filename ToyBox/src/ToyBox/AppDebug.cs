/*
 * Routes the app's error messages to Unity's Debug.LogError.
 */
using UnityEngine;

/// <summary>
/// アプリ用のログ出力
/// </summary>
public static class AppDebug
{
    public static void LogError(string message)
    {
        Debug.LogError(message);
    }
}
