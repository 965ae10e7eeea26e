namespace ObteZo
{
    /// <summary>BinaryFormatter (de)serialisation of RPC arguments and property tables, over GameUtility's helpers.</summary>
    public static class SerializeExtensions
    {
        public static byte[] ObjectToBytes(this object obj)
        {
            return GameUtility.ObjectToBytes(obj);
        }

        public static object BytesToObject(this byte[] bytes)
        {
            return GameUtility.BytesToObject(bytes);
        }
    }
}
