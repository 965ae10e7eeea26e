/*
 * Extension helpers for non-generic dictionaries, object arrays and BinaryReader. Merges overwrite
 * existing keys, the strip methods keep only string keys or drop null values, and the reader
 * methods decode UTF-16 strings of a fixed width padded with NULs or strings prefixed by an
 * unsigned 16-bit byte count.
 */
using System;
using System.Collections;
using System.Text;
using System.IO;

namespace ObteZo
{
    /// <summary>Extension methods for dictionaries, arrays and binary readers.</summary>
    public static class Extensions
    {
        /// <summary>Merges all keys from addHash into the target. Adds new keys and updates the values of existing keys in target.</summary>
        /// <param name="target">The IDictionary to update.</param>
        /// <param name="addHash">The IDictionary containing data to merge into target.</param>
        public static void Merge(this IDictionary target, IDictionary addHash)
        {
            // Merging a dictionary into one that Equals reports as the same, such as itself, is
            // skipped.
            if (addHash == null || target.Equals(addHash))
            {
                return;
            }
            foreach (object key in addHash.Keys)
            {
                // The indexer adds or replaces, so on a shared key the value from addHash wins.
                target[key] = addHash[key];
            }
        }

        /// <summary>
        /// Merges keys of type string to target Hashtable.
        /// </summary>
        /// <param name="target">The target IDictionary passed in plus all 'string-keys' from the addHash</param>
        public static void MergeStringKeys(this IDictionary target, IDictionary addHash)
        {
            if (addHash == null || target.Equals(addHash))
            {
                return;
            }

            foreach (object key in addHash.Keys)
            {
                // only merging keys which are strings
                if (!(key is string))
                {
                    continue;
                }
                target[key] = addHash[key];
            }
        }

        /// <summary>
        /// Converts an object[] into a readable string (mainly for debugging).
        /// </summary>
        /// <param name="data">Any object array (can be null).</param>
        /// <returns>null or the enumerated string-values of data, separated by comma.</returns>
        public static string ToStringFull(this object[] data)
        {
            if (data == null)
            {
                // Returns the text "null", not a null reference.
                return "null";
            }

            string[] sd = new string[data.Length];
            for (int i = 0; i < data.Length; ++i)
            {
                object o = data[i];
                // Null elements print as "null"; for example {1, null, "a"} becomes "1, null, a".
                sd[i] = (o == null) ? "null" : o.ToString();
            }

            return string.Join(", ", sd);
        }

        /// <summary>Creates a new Hashtable with only string-typed keys of original.</summary>
        /// <param name="original">The original hashtable to strip string-keys from.</param>
        /// <returns>Hashtable with subset of keys that are string-type only.</returns>
        public static Hashtable StripToStringKeys(this IDictionary original)
        {
            // Always returns a new Hashtable, which is empty when original is null.
            Hashtable target = new Hashtable();
            if (original != null)
            {
                foreach (object key in original.Keys)
                {
                    if (key is string)
                    {
                        target[key] = original[key];
                    }
                }
            }

            return target;
        }

        /// <summary>Removes key-values from an IDictionary when the value is null.</summary>
        /// <param name="original">The IDictionary to strip.</param>
        public static void StripKeysWithNullValues(this IDictionary original)
        {
            // Keys are copied first because removing entries while enumerating the dictionary's
            // Keys would invalidate that enumerator.
            object[] keys = new object[original.Count];
            int i = 0;

            foreach (object key in original.Keys)
            {
                keys[i++] = key;
            }

            for (int j = 0; j < keys.Length; j++)
            {
                object key = keys[j];
                if (original[key] == null)
                {
                    original.Remove(key);
                }
            }
        }

        public static string ReadUnicodeLengthString(this BinaryReader br, int len) {
            // Reads len UTF-16 characters plus a two-byte terminator, so len 16 reads 34 bytes;
            // TrimString then cuts the text at the first NUL.
            string str = Encoding.Unicode.GetString(br.ReadBytes((len + 1) * 2));
            str = GameUtility.TrimString(str);
            return str;
        }

        public static string ReadUnicodeString(this BinaryReader br) {
            // length followed by str
            ushort length = br.ReadUInt16();
            // The prefix counts bytes, not characters, so at most 65535 bytes are read.
            return Encoding.Unicode.GetString(br.ReadBytes(length));
        }

        public static string ReadASCIIString(this BinaryReader br) {
            // length followed by str
            ushort length = br.ReadUInt16();
            return Encoding.ASCII.GetString(br.ReadBytes(length));
        }
    }
}
