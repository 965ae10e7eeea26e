using System.Collections.Generic;
using UnityEngine;

namespace ObteZo
{
    /// <summary>
    /// Network identity of an object: the owner's user id and an id that every client gives the same
    /// spawn (RangerHandle.GetNextID), so that RPC, Serialize and Destory messages find it.
    /// </summary>
    public class RangerView : MonoBehaviour
    {
        public int ID;
        public string UserID;
        public ViewCategory ViewCategory;
        /// <summary>Components sent in the 0.2 s Serialize stream (the view is sent when it has exactly one); by default the object's RangerTransformView.</summary>
        public List<Component> components = new List<Component>();
        /// <summary>Components sent in the 1.5 s state stream; by default the object's RangerMonoBehaviours.</summary>
        public List<Component> stateComponents = new List<Component>();

        /// <summary>
        /// Whether this client drives the object: always offline; for an object spawned through
        /// ObteZowork, when its owner is the local player; for an object that was never spawned over the
        /// network (UserID empty), when there is no room or this client is the master.
        /// </summary>
        public bool isMine
        {
            get
            {
                if (ObteZowork.OffLine)
                {
                    return true;
                }
                if (string.IsNullOrEmpty(UserID))
                {
                    return ObteZowork.room == null || ObteZowork.IsMasterClient;
                }
                return UserID == ObteZowork.userID;
            }
        }

        void Awake()
        {
            // A prefab that lists nothing syncs its transform view and its own networked scripts.
            if (components.Count == 0)
            {
                components.AddRange(GetComponents<RangerTransformView>());
            }
            if (stateComponents.Count == 0)
            {
                stateComponents.AddRange(GetComponents<RangerMonoBehaviour>());
            }
        }

        /// <summary>
        /// Calls a method of this object's scripts on the other clients (Other/Othter) or on all of them
        /// (All: the server echoes it back to this client too). With no room online, All runs the method
        /// here and Other does nothing.
        /// </summary>
        public void RPC(string method, CustomTarget target, params object[] param)
        {
            if (ObteZowork.InRoomOnline && !string.IsNullOrEmpty(UserID))
            {
                NetWorkSend.Instance.SendOpCustomRpc(this, method, target, param);
            }
            else if (target == CustomTarget.All)
            {
                RangerHandle.CallMethod(gameObject, method, param);
            }
        }

        void OnDestroy()
        {
            RangerHandle.Forget(this);
        }
    }
}
