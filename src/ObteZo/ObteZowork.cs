using System.Collections.Generic;
using UnityEngine;

namespace ObteZo
{
    /// <summary>
    /// The game's network facade: connection, the current room and local player, networked spawn,
    /// destroy and RPC, matchmaking and friends. NetWorkSend (on the "NetManager" object) carries the
    /// messages. Offline (OffLine = true, or no NetManager) there is a local room with this player
    /// alone as master, every spawn is this player's, and nothing is sent.
    /// </summary>
    public static class ObteZowork
    {
        private static string _playerName;
        private static RangerRoom _room;
        private static bool offLine;
        /// <summary>Whether room is the local room of offline play.</summary>
        private static bool localRoom;

        public static RangerPlayer player;
        public static string masterClientID;
        /// <summary>Friends from the API, with the online state the server last answered.</summary>
        public static List<RangerFriend> FriendList = new List<RangerFriend>();
        /// <summary>URL of the local player's head image, published to the room by RangerPlayer.SetHeadImage when set.</summary>
        public static string headImageUrl;

        /// <summary>This player's id on the server: the save's device id.</summary>
        public static string userID
        {
            get
            {
                UserData user = GlobalManager.getUserData();
                return user != null && !string.IsNullOrEmpty(user.DeviceID) ? user.DeviceID : SystemInfo.deviceUniqueIdentifier;
            }
        }

        /// <summary>The name sent in room and queue messages; the save's name unless one was set.</summary>
        public static string playerName
        {
            get
            {
                if (_playerName != null)
                {
                    return _playerName;
                }
                UserData user = GlobalManager.getUserData();
                return user != null && user.Name != null ? user.Name : string.Empty;
            }
            set
            {
                _playerName = value;
            }
        }

        /// <summary>The current room; a different room starts a new count of view ids.</summary>
        public static RangerRoom room
        {
            get
            {
                return _room;
            }
            set
            {
                if (value != _room)
                {
                    RangerHandle.Reset();
                    localRoom = false;
                    // A room from the server means online play.
                    if (value != null)
                    {
                        offLine = false;
                    }
                }
                _room = value;
            }
        }

        /// <summary>Offline play; setting it makes the local room, clearing it drops that room.</summary>
        public static bool OffLine
        {
            get
            {
                return offLine;
            }
            set
            {
                offLine = value;
                if (value && (_room == null || !localRoom))
                {
                    CreateLocalRoom();
                }
                else if (!value && localRoom)
                {
                    ClearRoom();
                }
            }
        }

        public static bool IsMasterClient
        {
            get { return offLine || (masterClientID != null && masterClientID == userID); }
        }

        public static RangerPlayer Master
        {
            get { return RangerHandle.GetPlayer(masterClientID); }
        }

        /// <summary>Whether the lobby connection is up (false once the NetManager is gone).</summary>
        public static bool Connected
        {
            get { return NetWorkSend.Instance != null && NetWorkSend.Instance.Connected(); }
        }

        /// <summary>Whether room events go to the server: online, in a server room, connected.</summary>
        public static bool InRoomOnline
        {
            get { return !offLine && _room != null && !localRoom && Connected; }
        }

        /// <summary>Goes online: connects, or when already connected raises OnConnect again (the queue-up trigger).</summary>
        public static void Connect()
        {
            OffLine = false;
            if (NetWorkSend.Instance != null)
            {
                NetWorkSend.Instance.Connect();
            }
        }

        public static void DisConnect()
        {
            if (NetWorkSend.Instance != null)
            {
                NetWorkSend.Instance.DisConnect();
            }
        }

        public static int GetPing()
        {
            return NetWorkSend.Instance != null ? NetWorkSend.Instance.GetPing() : 0;
        }

        #region room

        public static void LeaveRoom()
        {
            if (_room != null && !localRoom && NetWorkSend.Instance != null)
            {
                NetWorkSend.Instance.SendLeaveRoom();
            }
            ClearRoom();
        }

        public static void LeaveQueue()
        {
            if (NetWorkSend.Instance == null)
            {
                return;
            }
            if (Connected)
            {
                NetWorkSend.Instance.SendLeaveQueue();
            }
            else
            {
                // No server to confirm it: answer as the server would.
                NetWorkSend.Instance.SendMessage(RangerMesageEvent.OnLeaveQueue.ToString());
            }
        }

        public static void SwitchMaster()
        {
            if (InRoomOnline)
            {
                NetWorkSend.Instance.SendSwitchMaster();
            }
        }

        public static void StartTeamQueueUp(List<RangerPlayer> players)
        {
            if (Connected && players != null && players.Count > 0)
            {
                NetWorkSend.Instance.StartTeamQueueUp(players);
            }
        }

        /// <summary>The battle scene is in: events from now on apply at once, and the ones that waited apply now, in order.</summary>
        public static void JoinBattleScene()
        {
            RangerHandle.isInBattleScene = true;
            List<InstantiateEvent> spawns = new List<InstantiateEvent>(RangerHandle.instantiateQueue);
            List<RPCEventModel> rpcs = new List<RPCEventModel>(RangerHandle.rpcEventModelQueue);
            List<GlobalRPCEventModel> globalRpcs = new List<GlobalRPCEventModel>(RangerHandle.globalRpcEventModelQueue);
            RangerHandle.instantiateQueue.Clear();
            RangerHandle.rpcEventModelQueue.Clear();
            RangerHandle.globalRpcEventModelQueue.Clear();
            foreach (InstantiateEvent e in spawns)
            {
                RangerHandle.Instantiate(e);
            }
            foreach (RPCEventModel e in rpcs)
            {
                RangerHandle.RPCHandle(e);
            }
            foreach (GlobalRPCEventModel e in globalRpcs)
            {
                RangerHandle.GlobalRPCHandle(e);
            }
        }

        private static void CreateLocalRoom()
        {
            RangerPlayer me = new RangerPlayer();
            me.ID = userID;
            me.NickName = playerName;
            RangerRoom local = new RangerRoom();
            local.ID = 0;
            local.playerList.Add(me);
            RangerHandle.Reset();
            _room = local;
            localRoom = true;
            player = me;
            masterClientID = me.ID;
        }

        private static void ClearRoom()
        {
            room = null;
            player = null;
            masterClientID = null;
        }

        #endregion

        #region spawn and destroy

        /// <summary>Spawns the local player's own object (its tank) from a Resources prefab path.</summary>
        public static GameObject Instantiate(string prefabName, Vector3 position)
        {
            return InstantiateOwned(prefabName, position, ViewCategory.Player);
        }

        /// <summary>Spawns a scene object (enemy, pickup, prop...), owned by this client until a master change hands it on.</summary>
        public static GameObject InstantiateSceneObject(string prefabName, Vector3 position)
        {
            return InstantiateOwned(prefabName, position, ViewCategory.Scene);
        }

        private static GameObject InstantiateOwned(string prefabName, Vector3 position, ViewCategory category)
        {
            if (_room == null && offLine)
            {
                CreateLocalRoom();
            }
            RangerPlayer owner = RangerHandle.GetPlayer(userID) ?? player;
            GameObject go = Spawn(prefabName, position, owner, category);
            if (go != null && InRoomOnline)
            {
                NetWorkSend.Instance.SendOpCustomInstantiate(prefabName, position, category);
            }
            return go;
        }

        /// <summary>Instantiates a prefab and gives it a view with the owner's next id.</summary>
        internal static GameObject Spawn(string prefabName, Vector3 position, RangerPlayer owner, ViewCategory category)
        {
            GameObject prefab = Resources.Load<GameObject>(prefabName);
            if (prefab == null)
            {
                Debug.LogError("No prefab at Resources path " + prefabName);
                return null;
            }
            GameObject go = Object.Instantiate(prefab, position, prefab.transform.rotation);
            RangerView view = go.GetComponent<RangerView>();
            if (view == null)
            {
                view = go.AddComponent<RangerView>();
            }
            string ownerID = owner != null ? owner.ID : userID;
            view.UserID = ownerID;
            view.ID = RangerHandle.GetNextID(ownerID);
            view.ViewCategory = category;
            if (owner != null)
            {
                owner.views.Add(view);
                if (category == ViewCategory.Player)
                {
                    owner.playerObject = go;
                }
            }
            return go;
        }

        /// <summary>Destroys a networked object here and on the other clients.</summary>
        public static void Destory(GameObject go)
        {
            if (go == null)
            {
                return;
            }
            RangerView view = go.GetComponent<RangerView>();
            if (view == null)
            {
                Object.Destroy(go);
                return;
            }
            if (InRoomOnline && !string.IsNullOrEmpty(view.UserID))
            {
                NetWorkSend.Instance.SendOpCustomDestory(view);
            }
            RangerHandle.RangerDestroy(view);
        }

        /// <summary>Destroys a networked object on this client only (each client destroys its own copy).</summary>
        public static void DestoryLocal(GameObject go)
        {
            if (go == null)
            {
                return;
            }
            RangerView view = go.GetComponent<RangerView>();
            if (view != null)
            {
                RangerHandle.Forget(view);
            }
            Object.Destroy(go);
        }

        /// <summary>Runs a GlobalRPCCallBack method on the other clients (the caller runs it here itself), or on all of them.</summary>
        public static void SendGlobalRPC(string method, CustomTarget target, object[] param)
        {
            if (InRoomOnline)
            {
                NetWorkSend.Instance.SendOpCustomGlobalRpc(method, target, param);
            }
            else if (target == CustomTarget.All)
            {
                GlobalRPCEventModel e = new GlobalRPCEventModel();
                e.Method = method;
                e.MethodParam = param;
                e.mono = NetWorkSend.Instance;
                RangerHandle.GlobalRPCHandle(e);
            }
        }

        #endregion

        #region friends

        /// <summary>Asks the server for the friends' online states; without a connection the list is shown as it is.</summary>
        public static void SendAskFriendListState(List<RangerFriend> list)
        {
            if (Connected && list != null)
            {
                NetWorkSend.Instance.SendAskFriendListState(list);
            }
            else
            {
                NetWorkReceive.ShowFriendLists();
            }
        }

        public static void SendPlayerInteractMatchInvite(string userID, int roomID)
        {
            if (Connected)
            {
                NetWorkSend.Instance.SendPlayerInteractMatchInvite(userID, roomID);
            }
        }

        public static void SendPlayerInteractFriendMessageNotify(string deviceID)
        {
            if (Connected)
            {
                NetWorkSend.Instance.SendPlayerInteractFriendMessageNotify(deviceID);
            }
        }

        #endregion
    }
}
