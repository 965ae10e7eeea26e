using System;
using UnityEngine;

/// <summary>
/// Short notices that rise and fade on their own (the "Prefabs/Tips" toast under "UI").
/// </summary>
public static class TipsManager
{
    /// <summary>
    /// Shows text as a toast and writes it to the log. The toast needs no answer, so callback runs
    /// at once.
    /// </summary>
    public static void Show(string text, Action callback = null)
    {
        Debug.Log("Tips: " + text);
        TipsUtils.ShowTips(text);
        if (callback != null)
        {
            callback();
        }
    }
}
