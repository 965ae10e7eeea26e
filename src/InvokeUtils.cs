/*
 * Coroutine, run via StartCoroutine, that waits delaySeconds of scaled game time, then calls the
 * action once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 调用延时工具类
/// </summary>
public class InvokeUtils
{
    public static IEnumerator DelayToInvokeDo(Action action, float delaySeconds)
    {
        yield return new WaitForSeconds(delaySeconds);
        action();
    }


}
