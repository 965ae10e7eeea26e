/*
 * Copies x, y and z one by one between Vector3 and this class: VToSV builds a new SVector3, and
 * SVtoV builds a new Vector3.
 */
using System;
using UnityEngine;

namespace ObteZo
{
    /// <summary>A Vector3 that BinaryFormatter can carry in RPC arguments.</summary>
    [Serializable]
    public class SVector3
    {
        public float x;
        public float y;
        public float z;

        public static SVector3 VToSV(Vector3 v)
        {
            return new SVector3 { x = v.x, y = v.y, z = v.z };
        }

        public static Vector3 SVtoV(SVector3 sv)
        {
            // A null argument throws a NullReferenceException here.
            return new Vector3(sv.x, sv.y, sv.z);
        }
    }
}
