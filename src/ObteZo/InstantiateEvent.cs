using UnityEngine;

namespace ObteZo
{
    /// <summary>A spawn received from another player, applied by RangerHandle.Instantiate (queued until the battle scene is in).</summary>
    public class InstantiateEvent
    {
        public string UserID;
        public string ObjectName;
        public Vector3 Position;
        public ViewCategory ViewCategory;
    }
}
