using UnityEngine;

namespace ObteZo
{
    /// <summary>A global RPC (not addressed to a view), applied by RangerHandle.GlobalRPCHandle on the scene's GlobalRPCCallBack.</summary>
    public class GlobalRPCEventModel
    {
        public string Method;
        public object MethodParam;
        /// <summary>The component that received it (NetWorkSend); used when the scene has no GlobalRPCCallBack of its own.</summary>
        public MonoBehaviour mono;
    }
}
