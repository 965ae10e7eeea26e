/*
 * Network form of a buff: category, seconds remaining, execution mode, ability category ID, prop
 * ID and per-type parameters.
 */
using System;
using UnityEngine;


[System.Serializable]
public struct BuffStuct
{
    public BuffCategory BuffCategory { get; set; }
    public float KeepTime { get; set; }
    public ExecuteCategory ExecuteCategory { get; set; }
    public int AbilityCategoryID;
    public int PropID;
    public object[] param;
}
