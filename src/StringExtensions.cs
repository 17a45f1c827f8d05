using System;
using System.Text;
using UnityEngine;

public static class StringExtensions
{
    /// <summary>
    /// Coloured log line for the editor only; builds without UNITY_EDITOR drop the call.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public static void LogEditor(this string message, Color color)
    {
        Debug.Log($"<color=#{(int)(color.r * 255):X2}{(int)(color.g * 255):X2}{(int)(color.b * 255):X2}>{message}</color>");
    }

    /// <summary>
    /// Base64 of the UTF-8 bytes: the same text always gives the same key.
    /// </summary>
    public static string EncryptToBase64(this string text)
    {
        return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
    }
}
