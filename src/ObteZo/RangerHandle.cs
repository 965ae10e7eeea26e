using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace ObteZo
{
    /// <summary>
    /// The registry of the room's players and views, and what applies the network events to them:
    /// spawns, RPCs, global RPCs, destroys and property changes. Events that arrive before the battle
    /// scene is in (isInBattleScene, set by ObteZowork.JoinBattleScene) wait in the queues.
    /// </summary>
    public static class RangerHandle
    {
        public static bool isInBattleScene;
        public static List<InstantiateEvent> instantiateQueue = new List<InstantiateEvent>();
        public static List<RPCEventModel> rpcEventModelQueue = new List<RPCEventModel>();
        public static List<GlobalRPCEventModel> globalRpcEventModelQueue = new List<GlobalRPCEventModel>();

        /// <summary>Last view id given out per user; every client counts each user's spawns in the same order.</summary>
        private static readonly Dictionary<string, int> lastViewIDs = new Dictionary<string, int>();

        public static RangerPlayer GetPlayer(string userID)
        {
            RangerRoom room = ObteZowork.room;
            if (room == null || room.playerList == null || userID == null)
            {
                return null;
            }
            return room.playerList.FirstOrDefault(a => a != null && a.ID == userID);
        }

        public static int GetNextID(string userID)
        {
            string key = userID ?? string.Empty;
            int id;
            lastViewIDs.TryGetValue(key, out id);
            lastViewIDs[key] = ++id;
            return id;
        }

        public static RangerView GetView(RangerPlayer player, int viewID)
        {
            if (player == null || player.views == null)
            {
                return null;
            }
            return player.views.FirstOrDefault(a => a != null && a.ID == viewID && a.UserID == player.ID);
        }

        public static RangerView GetView(string userID, int viewID)
        {
            return GetView(GetPlayer(userID), viewID);
        }

        /// <summary>Removes a player who left; its own objects (its tank) go with it, the scene objects it handed on stay.</summary>
        public static void RemovePlayer(string userID)
        {
            RangerPlayer player = GetPlayer(userID);
            if (player == null)
            {
                return;
            }
            ObteZowork.room.playerList.Remove(player);
            foreach (RangerView view in player.views.ToList())
            {
                if (view != null && view.UserID == userID && view.ViewCategory != ViewCategory.Scene)
                {
                    UnityEngine.Object.Destroy(view.gameObject);
                }
            }
            player.views.Clear();
        }

        /// <summary>Spawns another player's object, giving its view that player's next id.</summary>
        public static void Instantiate(InstantiateEvent e)
        {
            RangerPlayer owner = GetPlayer(e.UserID);
            if (owner == null)
            {
                Debug.LogWarning("Instantiate " + e.ObjectName + " for " + e.UserID + ", who is not in the room");
                return;
            }
            ObteZowork.Spawn(e.ObjectName, e.Position, owner, e.ViewCategory);
        }

        public static void RPCHandle(RPCEventModel e)
        {
            RangerView view = GetView(e.UserID, e.ViewID);
            if (view == null)
            {
                Debug.LogWarning("RPC " + e.Method + " for unknown view " + e.UserID + "/" + e.ViewID);
                return;
            }
            CallMethod(view.gameObject, e.Method, e.MethodParam as object[]);
        }

        /// <summary>Runs a global RPC on the scene's GlobalRPCCallBack (else on the receiving object).</summary>
        public static void GlobalRPCHandle(GlobalRPCEventModel e)
        {
            MonoBehaviour target = UnityEngine.Object.FindObjectOfType<GlobalRPCCallBack>();
            if (target == null)
            {
                target = e.mono;
            }
            if (target != null)
            {
                CallMethod(target.gameObject, e.Method, e.MethodParam as object[]);
            }
        }

        /// <summary>
        /// Calls the named method on every script of the object that has one, public or not, with or
        /// without [RunRPC]: a method with one parameter gets the argument array, one without gets nothing.
        /// </summary>
        public static void CallMethod(GameObject go, string method, object[] param)
        {
            foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
            {
                MethodInfo m = FindMethod(script.GetType(), method);
                if (m == null)
                {
                    continue;
                }
                try
                {
                    m.Invoke(script, m.GetParameters().Length == 0 ? null : new object[] { param ?? new object[0] });
                }
                catch (TargetInvocationException ex)
                {
                    Debug.LogError("RPC " + method + " failed: " + ex.InnerException);
                }
            }
        }

        private static MethodInfo FindMethod(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(a => a.Name == name && a.GetParameters().Length <= 1);
                if (m != null)
                {
                    return m;
                }
            }
            return null;
        }

        public static void RangerDestroy(RangerView view)
        {
            Forget(view);
            UnityEngine.Object.Destroy(view.gameObject);
        }

        /// <summary>Takes a view out of every player's list.</summary>
        public static void Forget(RangerView view)
        {
            RangerRoom room = ObteZowork.room;
            if (room == null || room.playerList == null)
            {
                return;
            }
            foreach (RangerPlayer player in room.playerList)
            {
                if (player != null && player.views != null)
                {
                    player.views.Remove(view);
                }
            }
        }

        public static void SetMessageRoomProperties(Hashtable changed)
        {
            if (ObteZowork.room != null && changed != null)
            {
                ObteZowork.room.CustomProperties.Merge(changed);
                ObteZowork.room.CustomProperties.StripKeysWithNullValues();
            }
        }

        public static void SetMessagePlayerProperties(Hashtable changed, RangerPlayer player)
        {
            if (player != null && changed != null)
            {
                player.CustomProperties.Merge(changed);
                player.CustomProperties.StripKeysWithNullValues();
            }
        }

        /// <summary>Forgets the ids and queued events of a room that was left.</summary>
        public static void Reset()
        {
            isInBattleScene = false;
            lastViewIDs.Clear();
            instantiateQueue.Clear();
            rpcEventModelQueue.Clear();
            globalRpcEventModelQueue.Clear();
        }
    }
}
