namespace ObteZo
{
    /// <summary>An RPC received for one view, applied by RangerHandle.RPCHandle (queued until the battle scene is in).</summary>
    public class RPCEventModel
    {
        public string UserID;
        public int ViewID;
        public string Method;
        /// <summary>The RPC's arguments, normally an object[].</summary>
        public object MethodParam;
    }
}
