/*
 * Extension methods over a GameObject's direct children: one destroys them all, the other returns
 * their transforms in child order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// GameObject扩展方法
/// </summary>
public static class GameObjectEx
{
    public static void RemoveAllChildren(this GameObject go)
    {
        var childrenCount = go.transform.childCount;
        for (int i = 0; i < childrenCount; i++)
        {
            // Index i stays valid since Destroy is deferred to frame end, leaving childCount and
            // order unchanged during this loop.
            GameObject childrenObject = go.transform.GetChild(i).gameObject;
            UnityEngine.Object.Destroy(childrenObject);
        }
    }

    public static List<Transform> GetChildren(this GameObject go)
    {
        List<Transform> childList = new List<Transform>();
        var childrenCount = go.transform.childCount;
        for (int i = 0; i < childrenCount; i++)
        {
            Transform childObject = go.transform.GetChild(i);
            childList.Add(childObject);
        }
        return childList;
    }

}
