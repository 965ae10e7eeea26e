/*
 * Static helpers for reparenting transforms, cutting NUL-padded strings and converting objects to
 * and from bytes with BinaryFormatter.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Runtime.Serialization;

public class GameUtility {

    /// <summary>
    /// Unity keeps the world pose when parent changes, so the local values are saved and restored
    /// to keep the same offset relative to the new parent.
    /// </summary>
    public static void Parent(Transform child, Transform parent) {
        Vector3 pos = child.localPosition;
        Quaternion rot = child.localRotation;
        Vector3 scale = child.localScale;
        child.parent = parent;
        child.localPosition = pos;
        child.localRotation = rot;
        child.localScale = scale;
    }

    /// <summary>
    /// Returns the text before the first NUL, so "Ann\0\0" gives "Ann"; text without a NUL comes
    /// back unchanged.
    /// </summary>
    public static string TrimString(string text) {
        int end = text.IndexOf('\0');
        if(end >= 0 && end < text.Length) {
            return text.Substring(0, end);
        }
        return text;
    }

    /// <summary>
    /// BinaryFormatter requires every object in the graph to be marked serializable, or Serialize
    /// throws.
    /// </summary>
    public static byte[] ObjectToBytes(object obj) {
        using(MemoryStream st = new MemoryStream())
        {
            IFormatter serializer = new BinaryFormatter();
            serializer.Serialize(st, obj);
            return st.ToArray();
        }

    }

    public static object BytesToObject(byte[] Bytes) {
        using(MemoryStream st = new MemoryStream(Bytes)) {
            IFormatter serializer = new BinaryFormatter();
            return serializer.Deserialize(st);
        }
    }
}
