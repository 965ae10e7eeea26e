/*
 * Runs one client's traffic with two game servers: a fixed-port connection for rooms, queues,
 * friends and invites, and a battle connection whose address arrives in the game-start reply. The
 * Send methods build NetPacket payloads field by field, and the OnMsg handlers read replies back
 * in exactly that order from a BinaryReader. Most in-game sends use the battle connection while it
 * is up and fall back to the first one otherwise. Replies update the shared ObteZowork room,
 * player and master state. Results go out as Unity SendMessage calls named after RangerMesageEvent
 * values, to every MonoBehaviour on this game object. While a battle scene is active, Update
 * streams view state on two timers.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.IO;


using UnityEngine.SceneManagement;
using ObteZo;

/// <summary>
/// Single scene-persistent component. Awake publishes the instance, and Start then subscribes
/// handlers and opens the first connection, so Instance is set before any connection exists.
/// </summary>
public class NetWorkSend : MonoBehaviour {

    /// <summary>
    /// 同步信息广播间隔
    /// </summary>
    const float SERIALIZE_INTERVAL = 0.2f;

    /// <summary>
    /// Seconds between state-component broadcasts (SendStateSerialize), compared against Time.time
    /// in Update. At 1.5 s this gives at most one packet every 1.5 s, whatever the frame rate.
    /// </summary>
    const float STATE_SERIALIZE_INTERVAL = 1.5f;

    /// <summary>
    /// 实例
    /// </summary>
	static NetWorkSend _instance;
	/// <summary>
	/// The setter lets other code replace the instance that Awake stored; the getter returns
	/// whichever one was set last.
	/// </summary>
	public static NetWorkSend Instance {
		set {
			_instance = value;
		}
		get {
			return _instance;
		}
	} 
    /// <summary>连接服务器代理</summary>
    [SerializeField] private ServerProxyManager ForwardProxy;
    /// <summary>
    /// Battle connection. It stays closed until OnMsgGameStart passes it an address, and
    /// SendLeaveRoom closes it again.
    /// </summary>
    [SerializeField] private ServerProxyManager ForwardProxyBattle;
	/// <summary>Error code</summary>
	private short errorCode;

    /// <summary>
    /// Time.time of the last SendSerialize call. Starting at 0 means the first battle frame sends
    /// at once.
    /// </summary>
    float timeCache = 0;
    /// <summary>
    /// Time.time of the last SendStateSerialize call, kept apart from timeCache so the two
    /// intervals run independently.
    /// </summary>
    float timeCacheState = 0;

	/// <summary>
	/// Sets the singleton in Awake rather than Start, so other components can reach Instance during
	/// their own Start.
	/// </summary>
	void Awake(){
		_instance = this;
	}

	// Use this for initialization
	void Start () {
        // Keeps the sockets and subscriptions alive across the scene loads done in OnMsgAllReady.
        DontDestroyOnLoad(gameObject);

        // 绑定事件
        ForwardProxy.Subscribe(UserMessage.JoinRoom, OnMsgJoinRoom);
        // Handlers are bound before Connect, so no reply that arrives right after the connection
        // opens goes unhandled.
        ForwardProxy.Subscribe(UserMessage.LeaveRoom, OnMsgLeaveRoom);
        ForwardProxy.Subscribe(UserMessage.GameStart, OnMsgGameStart);

        ForwardProxy.Subscribe(UserMessage.NoticeMessage, OnMsgNoticeMessage);
        ForwardProxy.Subscribe(UserMessage.AskFriendListState, OnMsgAskFriendListState);
        ForwardProxy.Subscribe(UserMessage.PlayerInteract, OnMsgPlayerInteract);
        ForwardProxy.Subscribe(UserMessage.TeamQueueUp, OnMsgTeamQueueUp);
        ForwardProxy.Subscribe(UserMessage.LeaveQueue, OnMsgLeaveQueue);

        ForwardProxy.Subscribe(UserMessage.OpCustom, OnMsgOpCustom);
        ForwardProxy.Subscribe(UserMessage.Serialize, OnMsgSerialize);

        ForwardProxy.Subscribe(UserMessage.SwitchMaster, OnMsgSwitchMaster);
        ForwardProxy.Subscribe(UserMessage.AllReady, OnMsgAllReady);


        // The battle connection only delivers custom ops, view serialization and master switches.
        // Room, queue and friend replies must come through the first connection.
        ForwardProxyBattle.Subscribe(UserMessage.OpCustom, OnMsgOpCustom);
        ForwardProxyBattle.Subscribe(UserMessage.Serialize, OnMsgSerialize);
        ForwardProxyBattle.Subscribe(UserMessage.SwitchMaster, OnMsgSwitchMaster);


        // 连接服务器
        Connect();
	}

	#region 域名服务器连接

    /// <summary>
	/// 连接服务器
	/// </summary>
	public void Connect(){
		// Connects with a fixed port of 30001 and the host taken from GlobalManager.serverIP.
		print ("connect!");
		// When the connection is already up, OnConnectedForward is invoked directly, so callers
		// still receive the OnConnect event without a second Open.
		if (!ForwardProxy.Connected) {
		    ForwardProxy.Initialize(GlobalManager.serverIP, 30001);
		    ForwardProxy.OnConnect = OnConnectedForward;
			ForwardProxy.Open();
            ForwardProxy.OnDisconnect = OnDisconnectForward;       
            ForwardProxy.OnError = OnErrorForward;
        }
        else
        {
			OnConnectedForward();
		}
	}

    /// <summary>
    /// 连接战斗服务器
    /// </summary>
    public void ConnectBattle(string ip, int port)
    {
		// Called from OnMsgGameStart with the address the server chose. If the battle connection
		// is already open, the call does nothing.
		print ("connect battle!"+ip+" "+port);
		// OnConnect is assigned before Open, so the registration in OnBattleConnectedForward
		// cannot be skipped if the connection completes quickly.
		if (!ForwardProxyBattle.Connected) {
            ForwardProxyBattle.Initialize(ip, port);
            ForwardProxyBattle.OnConnect = OnBattleConnectedForward;
            ForwardProxyBattle.Open();
            ForwardProxyBattle.OnError = OnErrorForward;
        }
	}

    /// <summary>
    /// Shared by both connections, so listeners of the OnError event cannot tell which connection
    /// failed.
    /// </summary>
    public void OnErrorForward()
    {
        SendMessage(RangerMesageEvent.OnError.ToString());
    }

    /// <summary>
    /// 断开和域名服务器连接
    /// </summary>
    public void DisConnect() {
        // Closes only the first connection. The battle connection is closed by SendLeaveRoom.
        ForwardProxy.Close(false);
    }

    /// <summary>
    /// Only logs; no state is reset here.
    /// </summary>
    private void OnDisconnectForward()
    {
        print("Disconnect!");
    }

    /// <summary>
    /// 链接战斗服务器后
    /// </summary>
    void OnBattleConnectedForward() {
        // Order matters here: registration goes out on the battle connection before UDP is
        // activated.
        print("Battle Connected!");

        // ForwardProxyBattle.Connected is true inside this callback, so SendUserRegistration
        // routes to the battle server.
        SendUserRegistration();

        // Called after registration so the server already knows this user's ID.
        ForwardProxyBattle.ActivateUdp();
    }

	/// <summary>
	/// 链接服务器成功
	/// </summary>
	void OnConnectedForward(){
		// Raises OnConnect through SendMessage, which only works while this component's game
		// object is active.
		print ("Connected!");
        SendMessage(RangerMesageEvent.OnConnect.ToString());
	}

    #endregion

    #region 发送消息

    #region 房间
    /// <summary>
    /// 创建房间
    /// </summary>
    /// <param name="playerCount">playerCount.</param>
    public void SendCreateRoom(short playerCount)
    {
        print("Create  room!");

        // Payload: userID (Unicode), playerName (Unicode), short playerCount. The reply comes back
        // as a JoinRoom message, which OnMsgJoinRoom handles.
        NetPacket np = NetPacket.Create(UserMessage.CreateRoom);

        string userID = ObteZowork.userID;
        string playerName = ObteZowork.playerName;

        // Strings are pushed with Encoding.Unicode, and replies read them back with
        // ReadUnicodeString, so both directions use the same encoding.
        np.Push(userID, Encoding.Unicode);
        np.Push(playerName, Encoding.Unicode);
        np.Push(playerCount);

        ForwardProxy.Send(np);
    }

    /// <summary>
    /// 加入房间
    /// </summary>
    /// <param name="roomID">roomID.</param>
    public void SendJoinRoom(int roomID) {

        print("Join  room!");

        // Payload: userID, int roomID, playerName. The field order differs from SendCreateRoom,
        // where the name comes before the count.
        NetPacket np = NetPacket.Create(UserMessage.JoinRoom);

        string userID = ObteZowork.userID;
        string playerName = ObteZowork.playerName;

        np.Push(userID, Encoding.Unicode);
        np.Push(roomID);
        np.Push(playerName, Encoding.Unicode);

        ForwardProxy.Send(np);
    }

    #endregion

    #region 排队

    /// <summary>
    /// 发送混站排队
    /// </summary>
    public void SendQueueMelee(short rank)
    {
        print("Join  Melee Queue!");

        // Payload shared by the three queue methods: userID, playerName, short Zone, short rank.
        // Only the Zone value differs between them.
        NetPacket np = NetPacket.Create(UserMessage.QueueUp);

        string userID = ObteZowork.userID;
        string playerName = ObteZowork.playerName;

        np.Push(userID, Encoding.Unicode);
        np.Push(playerName, Encoding.Unicode);

        //Melee
        np.Push((short)Zone.Melee);
        // The rank value from the caller is sent as is; nothing here checks its range.
        np.Push(rank);

        ForwardProxy.Send(np);
    }

    /// <summary>
    /// 发送大逃杀排队
    /// </summary>
    /// <param name="rank"></param>
    public void SendQueueRoyale(short rank)
    {
        print("Join  Royale Queue!");

        // Same layout as SendQueueMelee, with Zone.Royale as the mode field.
        NetPacket np = NetPacket.Create(UserMessage.QueueUp);

        string userID = ObteZowork.userID;
        string playerName = ObteZowork.playerName;

        np.Push(userID, Encoding.Unicode);
        np.Push(playerName, Encoding.Unicode);

        //Royale
        np.Push((short)Zone.Royale);
        np.Push(rank);

        ForwardProxy.Send(np);
    }


    /// <summary>
    /// 发送团站排队
    /// </summary>
    public void SendQueueTeam(short rank)
    {
        print("Join  Team Queue!");

        // Same layout as SendQueueMelee, with Zone.Team as the mode field.
        NetPacket np = NetPacket.Create(UserMessage.QueueUp);

        string userID = ObteZowork.userID;
        string playerName = ObteZowork.playerName;

        np.Push(userID, Encoding.Unicode);
        np.Push(playerName, Encoding.Unicode);

        // Team
        np.Push((short)Zone.Team);
        np.Push(rank);

        ForwardProxy.Send(np);
    }


    /// <summary>
    /// 离开排队
    /// </summary>
    public void SendLeaveQueue()
    {
        print("Send  leave Queue!");
        // Carries no payload; the server identifies the sender by its connection. OnMsgLeaveQueue
        // answers it.
        NetPacket np = NetPacket.Create(UserMessage.LeaveQueue);
        ForwardProxy.Send(np);
    }

    #endregion

    /// <summary>
    /// 离开房间
    /// </summary>
    public void SendLeaveRoom() {
        print("Send  leave room!");
        // The leave notice goes to the first connection before the battle connection closes. Later
        // in-game sends then fall back to ForwardProxy.
        NetPacket np = NetPacket.Create(UserMessage.LeaveRoom);

        ForwardProxy.Send(np);

        // Close(false) is used here just as in DisConnect.
        if (ForwardProxyBattle.Connected)
        {
            ForwardProxyBattle.Close(false);
        }
    }

    /// <summary>
    /// 发送主机切换
    /// </summary>
    public void SendSwitchMaster()
    {
        print("Send  switch master!");
        // Empty payload. The server's answer arrives as a SwitchMaster broadcast, which
        // OnMsgSwitchMaster handles.
        NetPacket np = NetPacket.Create(UserMessage.SwitchMaster);
        /*
         * 经过测试在点击开始之后的给主角加载的时间段内切换会出现错误，也不知道是哪里的问题，试图切换到战斗连接看看有没有改善
         */
        if (ForwardProxyBattle.Connected)
        {
            // Sent on the battle connection while it is open, because the server's reply must
            // arrive on the same link as the other in-game messages.
            ForwardProxyBattle.Send(np);
        }
        else
        {
            ForwardProxy.Send(np);
        }
    }

    /// <summary>
    /// 发送实例化
    /// </summary>
    /// <param name="objName">prefab的名字 </param>
    public void SendOpCustomInstantiate(string objName, Vector3 position, ViewCategory category)
    {
        print("Send OpCustom Instantiate!");

        // Payload: short target, short event, owner userID, prefab name, short category, then the
        // x, y, z floats. OpCustomInstantiateEvent reads the fields after the event code in the
        // same order.
        NetPacket np = NetPacket.Create(UserMessage.OpCustom);

        // Always addressed to CustomTarget.Other, so the sender never receives its own instantiate
        // broadcast.
        np.Push((short)CustomTarget.Other);
        np.Push((short)CustomEvent.Instantiate);

        np.Push(ObteZowork.userID, Encoding.Unicode);
        np.Push(objName, Encoding.Unicode);

        // ViewCategory travels as a short. Receivers turn it back into a ViewCategory, and Scene
        // views are the ones handed to a new master.
        np.Push((short)category);

        np.Push(position.x);
        np.Push(position.y);
        np.Push(position.z);

        // Routing rule used by every in-game send: prefer the battle connection while connected,
        // otherwise use the first one.
        if (ForwardProxyBattle.Connected)
        {
            ForwardProxyBattle.Send(np);
        }
        else
        {
            ForwardProxy.Send(np);
        }
    }

    /// <summary>
    /// 发送RPC指令
    /// </summary>
    public void SendOpCustomRpc(RangerView view, string method, CustomTarget target, object param)
    {
        print("Send OpCustom Rpc!");

        // Payload: target, RPC code, view owner, int view ID, method name, int length, and the
        // parameter bytes only if that length is above 0. OpCustomRpcEvent mirrors this.
        NetPacket np = NetPacket.Create(UserMessage.OpCustom);
        np.Push((short)target);
        np.Push((short)CustomEvent.RPC);
        np.Push(view.UserID, Encoding.Unicode);
        np.Push(view.ID);
        np.Push(method, Encoding.Unicode);
        // ObjectToBytes produces the parameter bytes, and the receiver turns them back with
        // BytesToObject.
        byte[] bytesParams = null;
        if (param != null)
        {
            bytesParams = param.ObjectToBytes();
            if (bytesParams.Length > 0)
            {
                // The length is an int because bytesParams.Length is an int, and the receiver
                // reads it with ReadInt32.
                np.Push(bytesParams.Length);
                np.Push(bytesParams);
            }else
            {
                // The literal 0 is an int, so the four-byte length field is kept even when there
                // are no bytes. A null param and an empty serialization look the same on the wire.
                np.Push(0);
            }
        }else
        {
            np.Push(0);
        }

        // The caller chooses the target, unlike instantiate or destroy, which are always sent to
        // Other.
        if (ForwardProxyBattle.Connected)
        {
            ForwardProxyBattle.Send(np);
        }
        else
        {
            ForwardProxy.Send(np);
        }
    }

    /// <summary>
    /// 发送 全局RPC指令
    /// </summary>
    public void SendOpCustomGlobalRpc( string method, CustomTarget target, object param)
    {
        print("Send OpCustom GlobalRpc Rpc!");

        // Same layout as SendOpCustomRpc, but without the owner and view ID.
        // OpCustomGlobalRpcEvent reads method, length and bytes.
        NetPacket np = NetPacket.Create(UserMessage.OpCustom);
        np.Push((short)target);
        // The event code GlobalRPC is what OnMsgOpCustom switches on to choose the receiver.
        np.Push((short)CustomEvent.GlobalRPC);
        np.Push(method, Encoding.Unicode);
        byte[] bytesParams = null;
        if (param != null)
        {
            bytesParams = param.ObjectToBytes();
            if (bytesParams.Length > 0)
            {
                np.Push(bytesParams.Length);
                np.Push(bytesParams);
            }
            else
            {
                np.Push(0);
            }
        }
        else
        {
            np.Push(0);
        }

        if (ForwardProxyBattle.Connected)
        {
            ForwardProxyBattle.Send(np);
        }
        else
        {
            ForwardProxy.Send(np);
        }
    }
    /// <summary>
    /// 发送属性改变信号
    /// </summary>
    /// <param name="target"></param>
    public void SendOpCustomProperties(PropertiesChangedTarget target, Hashtable ht)
    {
        print("Send " + target.ToString() + " Properties change!");

        // Payload: Other, PropertiesChange, short target, the sender's userID for Player changes
        // only, int length, then the serialized Hashtable.
        NetPacket np = NetPacket.Create(UserMessage.OpCustom);
        np.Push((short)CustomTarget.Other);
        np.Push((short)CustomEvent.PropertiesChange);

        // The receiver reads this short first, to decide whether a userID follows.
        np.Push((short)target);

        // Room changes carry no ID because there is one room. Player changes always name the local
        // user, so a client only announces its own player properties.
        switch (target)
        {
            case PropertiesChangedTarget.Room:

                break;
            case PropertiesChangedTarget.Player:
                string userID = ObteZowork.userID;
                np.Push(userID, Encoding.Unicode);
                break;
        }

        // Unlike the RPC sends, there is no branch for empty bytes: the length is written even
        // when it is 0, followed by no bytes.
        byte[] bytesParams = ht.ObjectToBytes();

        np.Push(bytesParams.Length);
        np.Push(bytesParams);

        if (ForwardProxyBattle.Connected)
        {
            ForwardProxyBattle.Send(np);
        }
        else
        {
            ForwardProxy.Send(np);
        }
    }


    /// <summary>
    /// 发送实时Serialize信号
    /// </summary>
    public void SendSerialize()
    {
        print("Send Serialize");

        // Nothing is sent outside a room or without a local player.
        if (ObteZowork.player != null && ObteZowork.room != null)
        {
            List<RangerView> viewList = ObteZowork.player.views;

            if (viewList != null)
            {
                // First pass: only active views that have at least one component. Inactive objects
                // never broadcast.
                List<RangerView> viewList2 = viewList.Where(a => a.components != null && a.components.Count > 0 && a.gameObject.activeInHierarchy).ToList();

                // Second pass keeps views whose single component reports IsSendSerialize. Views
                // with two or more components are skipped entirely, which is why the receiver's
                // state-0 branch reads the top view only.
                var viewList3 = new List<RangerView>();
                foreach (var item in viewList2)
                {
                    if (item != null && item.gameObject != null)
                    {
                        RangerView view = item.GetComponent<RangerView>();
                        if (view != null)
                        {
                            List<Component> componentList1 = view.components;
                            if (componentList1 != null)
                            {
                                // The cast to IRunObservable is used without a null check, so the
                                // one component of a serialized view must implement that
                                // interface.
                                if (componentList1.Count == 1)
                                {
                                    IRunObservable c1 = componentList1[0] as IRunObservable;
                                    if (c1.IsSendSerialize())
                                    {
                                        viewList3.Add(item);
                                    }

                                }
                            }
                        }
                    }
                }

                // An empty list sends nothing, so a quiet tick costs no bandwidth.
                if (viewList3.Count > 0)
                {
                    NetPacket np = NetPacket.Create(UserMessage.Serialize);

                    np.Push(ObteZowork.userID, Encoding.Unicode);
                    // The count is taken from viewList3, whose entries all passed the same null
                    // checks, so every counted view writes its ID below.
                    np.Push((short)viewList3.Count);

                    // This flag selects the reader's branch in OnMsgSerialize: 0 means each view's
                    // single components, 1 means the state components of the whole child
                    // hierarchy.
                    np.Push((byte)0);   // 0普通状态，1压测状态
                    // Per view the wire holds the int view ID, then whatever OnRangerSerializePush
                    // writes. There is no length prefix, so the receiver has to consume exactly
                    // what was written.
                    foreach (var item in viewList3)
                    {
                        if (item != null && item.gameObject != null)
                        {
                            np.Push(item.ID); // push viewID

                            RangerView view = item.GetComponent<RangerView>();
                            if (view != null)
                            {
                                List<Component> componentList1 = view.components;

                                if (componentList1 != null)
                                {
                                    if (componentList1.Count == 1)
                                    {
                                        IRunObservable c1 = componentList1[0] as IRunObservable;
                                        c1.OnRangerSerializePush(np);
                                    }

                                }

                            }
                        }
                    }

                    // At 0.2 s intervals in Update, this sends about 5 packets per second per
                    // client while at least one view qualifies.
                    if (ForwardProxyBattle.Connected)
                    {
                        ForwardProxyBattle.Send(np);
                    }
                    else
                    {
                        ForwardProxy.Send(np);
                    }
                }

            }
        }

    }

    /// <summary>
    /// 发送披风大招压力测试广播包
    /// </summary>
    public void SendStateSerialize()
    {
        print("Send Serialize");

        if (ObteZowork.player != null && ObteZowork.room != null)
        {
            List<RangerView> viewList = ObteZowork.player.views;

            if (viewList != null)
            {
                // Unlike SendSerialize, there is no IsSendSerialize filter and no single-component
                // rule, and a packet is sent even when the list is empty.
                List<RangerView> viewList1 = viewList.Where(a => a.components != null && a.components.Count > 0 && a.gameObject.activeInHierarchy).ToList(); 

                {
                    NetPacket np = NetPacket.Create(UserMessage.Serialize);

                    np.Push(ObteZowork.userID, Encoding.Unicode);
                    // The count covers all filtered views. Each one writes its ID, followed by its
                    // state-component data.
                    np.Push((short)viewList1.Count);

                    // Flag 1 makes OnMsgSerialize read stateComponents across the view's children.
                    np.Push((byte)1);   // 0普通状态，1压测状态
                    foreach (var item in viewList1)
                    {
                        if (item != null && item.gameObject != null)
                        {
                            np.Push(item.ID); // push viewID

                            // GetComponentsInChildren includes the view itself, and the receiver
                            // walks the same hierarchy in the same order. For example, a root view
                            // with two child views writes the root's state components first, then
                            // each child's.
                            RangerView[] views = item.transform.GetComponentsInChildren<RangerView>();
                            foreach (var view in views)
                            {
                                foreach (var childView in view.stateComponents)
                                {
                                    IRunObservable c1 = childView as IRunObservable;
                                    c1.OnRangerSerializePush(np);
                                }
                            }
                        }
                    }

                    if (ForwardProxyBattle.Connected)
                    {
                        ForwardProxyBattle.Send(np);
                    }
                    else
                    {
                        ForwardProxy.Send(np);
                    }

                }

            }
        }

    }

    /// <summary>
    /// 阵营改变
    /// </summary>
    /// <param name="player"></param>
    public void SendOpCustomCampChange(RangerPlayer player)
    {
        print("Send Camp Change!");

        // The log line is printed even for a null player; only the packet is skipped.
        if (player == null) return;

        // Payload: Other, CampChange, the player's ID, short camp, short flag. When the flag is 1,
        // a short count follows, then an (ID, camp) pair for each room member.
        NetPacket np = NetPacket.Create(UserMessage.OpCustom);
        np.Push((short)CustomTarget.Other);
        np.Push((short)CustomEvent.CampChange);

        // player.ID is the user ID, since OpCampChangeEvent looks the player up with GetPlayer.
        np.Push(player.ID, Encoding.Unicode);
        np.Push((short)player.Camp);

        // 广播其他关联玩家
        if (ObteZowork.IsMasterClient)
        {
            // 是主机
            np.Push((short)1);
            // Only the master attaches the whole room's camps, because only the master runs
            // DistributionCamp. For example, 3 players give count 3 and three pairs.
            if (ObteZowork.room != null && ObteZowork.room.PlayerCount > 0)
            {
                np.Push((short)ObteZowork.room.PlayerCount);
                foreach (var item in ObteZowork.room.playerList)
                {
                    np.Push(item.ID, Encoding.Unicode);
                    np.Push((short)item.Camp);
                }

            }
        }
        else
        {
            // 不是主机
            np.Push((short)0);
        }

        // Called from OnMsgJoinRoom on the master after a new player joins, and from any code that
        // changes a camp.
        if (ForwardProxyBattle.Connected)
        {
            ForwardProxyBattle.Send(np);
        }
        else
        {
            ForwardProxy.Send(np);
        }

    }

    /// <summary>
    /// 发送删除物体广播信号
    /// </summary>
    public void SendOpCustomDestory(RangerView view)
    {
        print("Send Custom Destory!");

        // A null view sends nothing, and the log line above is printed either way.
        if (view != null)
        {
            NetPacket np = NetPacket.Create(UserMessage.OpCustom);
            np.Push((short)CustomTarget.Other);
            np.Push((short)CustomEvent.Destory);

            np.Push(view.UserID, Encoding.Unicode);
            np.Push(view.ID);

            if (ForwardProxyBattle.Connected)
            {
                ForwardProxyBattle.Send(np);
            }
            else
            {
                ForwardProxy.Send(np);
            }
        }
    }

    /// <summary>
    /// 房间转战斗连接
    /// </summary>
    public void SendRoomToBattle()
    {
        print("Send Room To Battle!");

        // Empty payload sent on the first connection, not on the battle link.
        NetPacket np = NetPacket.Create(UserMessage.RoomToBattle);

        ForwardProxy.Send(np);
    }

    /// <summary>
    /// 发送问询好友在线状态
    /// </summary>
    /// <param name="friendList"></param>
    public void SendAskFriendListState(List<RangerFriend> friendList)
    {
        print("Send Ask Friend List State!");

        NetPacket np = NetPacket.Create(UserMessage.AskFriendListState);

        string userID = ObteZowork.userID;

        np.Push(userID, Encoding.Unicode);

        // Convert.ToInt16 throws OverflowException when the list holds more than 32767 friends.
        short count = Convert.ToInt16(friendList.Count);
        np.Push(count);

        // IDs are sent in list order. OnMsgAskFriendListState matches the statuses back by
        // position against ObteZowork.FriendList, so the reply must follow the same order.
        foreach (RangerFriend friend in friendList)
        {
            np.Push(friend.ID,Encoding.Unicode);
        }

        ForwardProxy.Send(np);
    }


    /// <summary>
    /// 发送玩家互动——邀请比赛
    /// </summary>
    /// <param name="userID"></param>
    public void SendPlayerInteractMatchInvite(string userID,int roomID)
    {
        print("Send Send Player Interact Match Invite!");


        NetPacket np = NetPacket.Create(UserMessage.PlayerInteract);

        string playerName = ObteZowork.playerName;

        // The first field is the target user's ID. The server relays this packet, and
        // PlayerInteractMatchInviteEvent reads the sender's name and the room ID that follow the
        // event code.
        np.Push(userID, Encoding.Unicode);

        np.Push((short)PlayerInteractEvent.MatchInvite);


        np.Push(playerName, Encoding.Unicode);

        // The receiver drops invites whose room ID is 0 or negative, or whose name is empty.
        np.Push(roomID);

        ForwardProxy.Send(np);
    }


    /// <summary>
    /// 发送玩家互动——提示有新的好友信息
    /// </summary>
    /// <param name="userID"></param>
    public void SendPlayerInteractFriendMessageNotify(string userID)
    {
        print("Send Send Player Interact Message Notify!");

        NetPacket np = NetPacket.Create(UserMessage.PlayerInteract);

        np.Push(userID, Encoding.Unicode);

        // Carries only the target ID and the event code. The receiving side raises an event with
        // no arguments.
        np.Push((short)PlayerInteractEvent.FriendMessageNotify);

        ForwardProxy.Send(np);
    }

    /// <summary>
    /// 发送开始组队排队
    /// </summary>
    /// <param name="players"></param>
    public void StartTeamQueueUp(List<RangerPlayer> players)
    {
        print("Send Start Team Queue Up!");
        // The rank average uses only non-null entries in players.
        int playerCount = 0;
        int rankCount = 0;
        foreach (var item in players)
        {
            if (item != null)
            {
                int rank = item.GetRank();
                playerCount = playerCount+1;
                rankCount =rankCount+ rank;
            }
        }


        // Integer division truncates: ranks 1200, 1300 and 1351 sum to 3851, and 3851 / 3 gives
        // 1283.
        int rankAvg = rankCount / playerCount;

        NetPacket np = NetPacket.Create(UserMessage.TeamQueueUp);

        string userID = ObteZowork.userID;

        short avgRank = (short)rankAvg;
        // players.Count is used as the count of the (ID, nickname) pairs written below, so every
        // element adds one pair.
        short playerNum = (short)players.Count;

        // Meleematch is the default. It applies when there is no room, or when the room's custom
        // mode is neither Melee nor Team.
        GameModeIndex mode = GameModeIndex.Meleematch;

        // Example: a room whose GetCustomModeCategory returns Team queues as
        // GameModeIndex.Competitive.
        if (ObteZowork.room != null)
        {
            ModeCategory t = ObteZowork.room.GetCustomModeCategory();

            switch (t)
            {
                case ModeCategory.Melee:
                    mode = GameModeIndex.Meleematch;
                    break;
                case ModeCategory.Team:
                    mode = GameModeIndex.Competitive;
                    break;
            }
           
        }

        // Payload order: userID, short mode, short average rank, short player count, then the
        // pairs. OnMsgTeamQueueUp only checks the error code of the reply.
        np.Push(userID, Encoding.Unicode);
        np.Push((short)mode);
        

        np.Push(avgRank);
        np.Push(playerNum);

        // Each teammate's ID and nickname are written as a pair, both in Unicode.
        foreach (RangerPlayer item in players)
        {
            np.Push(item.ID, Encoding.Unicode);
            np.Push(item.NickName, Encoding.Unicode);
        }


        // Sent on the first connection, like the other queue messages.
        ForwardProxy.Send(np);


    }

    /// <summary>
    /// Tells the server which user owns a connection. OnBattleConnectedForward calls it right after
    /// the battle connection opens, so it normally goes to the battle server.
    /// </summary>
    public void SendUserRegistration()
    {
        print("Send User Registration!");

        NetPacket np = NetPacket.Create(UserMessage.UserRegistration);

        string userID = ObteZowork.userID;

        np.Push(userID, Encoding.Unicode);

        // Usually the battle connection; the fallback covers calls made when no battle connection
        // is open.
        if (ForwardProxyBattle.Connected)
        {
            ForwardProxyBattle.Send(np);
        }
        else
        {
            ForwardProxy.Send(np);
        }
    }


    #endregion

    #region 接收广播

    /// <summary>
    /// 加入房间  player广播事件
    /// </summary>
    /// <param name="br"></param>
    void OnMsgJoinRoom(BinaryReader br)
    {
        
        print("Joined room!");
        // Every reply handler starts by reading a short error code into the shared errorCode
        // field, which the next reply overwrites.
        errorCode = br.ReadInt16(); //RangerDataType.Int16

        print("errocr code:"+ errorCode);


        // Layout on success: int roomID, joining userID, master userID, short count, then count
        // player records read by RangerPlayer.Read.
        if (errorCode == 0) {
            int roomID = br.ReadInt32();
            string userID = br.ReadUnicodeString();
            string masterClientID = br.ReadUnicodeString();
            short count = br.ReadInt16();

            // Two cases: when the joiner is this client, it builds the room from the full list;
            // when someone else joins, only that player is appended.
            if (userID == ObteZowork.userID)//加入的是自己
            {
                // Replaces any previous ObteZowork.room, so a second self-join discards the old
                // player list.
                RangerRoom room = new RangerRoom();
                room.ID = roomID;

                room.playerList = new List<RangerPlayer>();

                // All count records must be read even when not used, so the reader stays aligned
                // with the rest of the packet.
                for (int i = 0; i < count; i++)
                {
                    RangerPlayer player = new RangerPlayer();
                    player.Read(br);
                    room.playerList.Add(player);

                    // The local player is the record whose ID equals the joiner's. If none
                    // matches, ObteZowork.player keeps its previous value.
                    if (player.ID == userID)
                    {
                        ObteZowork.player = player;
                    }
                    
                }

                // room and masterClientID are set before the mode checks, so IsMasterClient below
                // already reflects this room.
                ObteZowork.room = room;
                ObteZowork.masterClientID = masterClientID;


                // In Custom mode, the master takes the Red camp for itself before anyone else
                // joins. DistributionCamp then balances later joiners against it.
                if (GlobalManager.modeCategory == ModeCategory.Custom)
                {
                    if (ObteZowork.IsMasterClient)
                    {
                        if (ObteZowork.player != null)
                        {
                            ObteZowork.player.Camp = Camp.Red;
                        }
                    }
                    // ObteZowork.player is dereferenced without a null check here, so the join
                    // list must contain the local player.
                    ObteZowork.player.SetHeadImage();

                    SendMessage(RangerMesageEvent.OnJoinCustomRoom.ToString());

                }else if (GlobalManager.modeCategory == ModeCategory.MatchCustom)
                {
                    // In MatchCustom mode, the join event is raised between SetHeadImage and
                    // SetRank.
                    ObteZowork.player.SetHeadImage();

                    SendMessage(RangerMesageEvent.OnJoinMatchCustomRoom.ToString());
                    ObteZowork.player.SetRank();


                }
               
            }
            else
            {
                // Reads the whole list, only to pick out the newcomer's record; the other records
                // are discarded.
                List<RangerPlayer> playerList = new List<RangerPlayer>();
                for (int i = 0; i < count; i++)
                {
                    RangerPlayer player = new RangerPlayer();
                    player.Read(br);
                    playerList.Add(player);
                }

                // FirstOrDefault returns null when the newcomer is missing from the list, and then
                // the room list stays unchanged.
                RangerPlayer newPlayer = playerList.FirstOrDefault(a => a.ID == userID);

                if (newPlayer != null)
                {
                    if (ObteZowork.room != null)
                    {
                        if (ObteZowork.room.playerList != null)
                        {
                            ObteZowork.room.playerList.Add(newPlayer);
                        }
                    }
                }
                

                // In Custom mode, the master runs the camp split and broadcasts it, so every
                // client takes camps from the master and never computes its own.
                if (GlobalManager.modeCategory == ModeCategory.Custom)
                {
                    ObteZowork.player.SetHeadImage();

                    if (ObteZowork.IsMasterClient)
                    { 

                        // 分边
                        DistributionCamp();
                        // 触发变阵营事件
                        CampChangeMessage(userID);
                        // 发送阵营同步
                        SendOpCustomCampChange(newPlayer);

                        // Re-sets the room's existing custom properties. Given
                        // SetCustomProperties, this presumably pushes the current properties out
                        // so the newcomer receives them.
                        if (ObteZowork.room != null)
                        {
                            ObteZowork.room.SetCustomProperties(ObteZowork.room.CustomProperties);
                        }

                        

                    }

                }else if (GlobalManager.modeCategory == ModeCategory.MatchCustom)
                {
                    // In MatchCustom mode there is no camp split, only the property re-send and
                    // the new-player event.
                    if (ObteZowork.IsMasterClient)
                    {

                        if (ObteZowork.room != null)
                        {
                            ObteZowork.room.SetCustomProperties(ObteZowork.room.CustomProperties);
                        }
                    }

                    ObteZowork.player.SetHeadImage();
                    // The new player's ID goes to listeners as the one SendMessage argument.
                    SendMessage(RangerMesageEvent.OnNewPlayerJoinMatchCustomRoom.ToString(), userID);
                    ObteZowork.player.SetRank();
                }
                
            }
        }else
        {
            // The short is cast to ErrorCode and passed as the argument, so listeners receive the
            // typed code.
            SendMessage(RangerMesageEvent.OnJoinRoomError.ToString(), (ErrorCode)errorCode);
        }
    }

    /// <summary>
    /// 分边组队
    /// </summary>
    void DistributionCamp()
    {
        // Gives camps only to players still on Camp.None, starting with the smaller side (Red on a
        // tie) and alternating after that.
        if (ObteZowork.room != null)
        {
            if (ObteZowork.room.playerList != null && ObteZowork.room.playerList.Count > 0)
            {
                var playerList = ObteZowork.room.playerList;

                // The counts are taken once, before any assignment, and are not updated inside the
                // loop.
                int redPlayerCount = playerList.Count(a => a.Camp == Camp.Red);

                int bluePlayerCount = playerList.Count(a => a.Camp == Camp.Blue);

                // Example: 2 Red and 1 Blue start with Blue, so three new players become Blue,
                // Red, Blue.
                Camp playerCamp = redPlayerCount <= bluePlayerCount ? Camp.Red : Camp.Blue;

                var campNonePlayerQuery = playerList.Where(a => a.Camp == Camp.None);

                // The Where query runs lazily while the loop changes item.Camp. The filter is
                // checked before each element is handed over, so every None player still gets
                // exactly one camp.
                foreach (RangerPlayer item in campNonePlayerQuery)
                {
                    item.Camp = playerCamp;

                    // Alternates the camp for each player handed a camp in this pass.
                    playerCamp = playerCamp == Camp.Red ? Camp.Blue : Camp.Red;
                }
            }
        }
        
        
    }
    /// <summary>
    /// 离开房间 player广播事件
    /// </summary>
    /// <param name="br"></param>
    void OnMsgLeaveRoom(BinaryReader br) {

        print("On msg level room!");
        // Layout on success: leaving userID, then the new master's userID.
        errorCode = br.ReadInt16(); //RangerDataType.Int16

        if (errorCode == 0)//删除成功
        {
            // The old master ID is kept so that OnMasterSwitch is raised only when leaving changes
            // the master.
            string oldMasterClient = ObteZowork.masterClientID;


            string userID = br.ReadUnicodeString();
            string newMasterClient = br.ReadUnicodeString();

            ObteZowork.masterClientID = newMasterClient;

            RangerPlayer oldPlayer = RangerHandle.GetPlayer(userID);
            RangerPlayer newPlayer = RangerHandle.GetPlayer(newMasterClient);

            // If the leaver is unknown locally, nothing is transferred or removed, but the leave
            // event still fires.
            if (oldPlayer != null)
            {
                var viewList = oldPlayer.views;

                if (viewList != null && newPlayer != null && newPlayer.views != null)
                {


                    // Scene-category views pass to the new master with fresh IDs from GetNextID.
                    // The views stay in the old list, which RemovePlayer discards with the player.
                    foreach (var item in viewList)
                    {
                        // Only Scene views are transferred; other views remain with the leaving
                        // player.
                        if (item.ViewCategory == ViewCategory.Scene)
                        {
                            // 场景对象转物
                            item.ID = RangerHandle.GetNextID(newMasterClient);
                            item.UserID = newMasterClient;

                            newPlayer.views.Add(item);
                        }
                    }
                }




                // Runs after the transfer, so the transferred views are already on newPlayer.views
                // when the leaver's data goes.
                RangerHandle.RemovePlayer(userID);

            }

            SendMessage(RangerMesageEvent.OnLevelRoom.ToString(), userID);


            // Compares against the stored ID, so a master leaving and being replaced triggers both
            // events: leave first, then master switch.
            if (oldMasterClient != ObteZowork.masterClientID)
            {
                SendMessage(RangerMesageEvent.OnMasterSwitch.ToString());
            }

        }

    }

    /// <summary>
    /// 切换主机 player广播事件
    /// </summary>
    /// <param name="br"></param>
    void OnMsgSwitchMaster(BinaryReader br)
    {
        print("On msg switch master!");
        errorCode = br.ReadInt16(); //RangerDataType.Int16

        if (errorCode == 0)//切换成功
        {
            // On success the only field is the new master's userID.
            string newMasterClientID = br.ReadUnicodeString();
            string currentMasterClientID = ObteZowork.masterClientID;

            // Both players are looked up before masterClientID changes, so the old master can
            // still be found by its ID.
            RangerPlayer oldPlayer = RangerHandle.GetPlayer(currentMasterClientID);
            RangerPlayer newPlayer = RangerHandle.GetPlayer(newMasterClientID);

            // The master ID is updated even if a lookup fails, so mastership changes even when no
            // views move.
            ObteZowork.masterClientID = newMasterClientID;

            // A switch to the current master changes nothing and raises no event.
            if (oldPlayer != null && currentMasterClientID != newMasterClientID)
            {
                var viewList = oldPlayer.views;

                // viewList.Count is read before the null check, so oldPlayer.views must be
                // non-null here.
                int viewListLength = viewList.Count;

                if (viewList != null && newPlayer != null && newPlayer.views != null)
                {

                    // Only newPlayer.views grows in this loop, so the saved count still covers
                    // exactly the old list.
                    for (int i = 0; i < viewListLength; i++)
                    {
                        RangerView item = viewList[i];
                        if (item.ViewCategory == ViewCategory.Scene)
                        {
                            // 场景对象转物
                            item.ID = RangerHandle.GetNextID(newMasterClientID);
                            item.UserID = newMasterClientID;

                            newPlayer.views.Add(item);
                        }
                    }
                }

                // remove the scene views handed on

                for (int i = viewList.Count - 1; i >= 0; i--)
                {
                    // Walks backwards so Remove does not skip the next element. Scene views are
                    // removed only when a new player exists to receive them.
                    RangerView item = viewList[i];
                    if (newPlayer != null && item.ViewCategory == ViewCategory.Scene)
                    {
                        viewList.Remove(item);

                    }
                }

                // Raised only when the master ID really changed and the old master was known.
                SendMessage(RangerMesageEvent.OnMasterSwitch.ToString());
            }

        }
    }

    /// <summary>
    /// OpCustom 广播事件
    /// </summary>
    /// <param name="br"></param>
    void OnMsgOpCustom(BinaryReader br)
    {
        print("on msg opcustom!");
        // OpCustom packets carry the error code, then a short event code. Each branch reads the
        // rest in the order its Send method wrote it.
        errorCode = br.ReadInt16(); //RangerDataType.Int16
        if (errorCode == 0)
        {
            // An event code outside the switch leaves its payload unread, and nothing else
            // happens.
            CustomEvent e = (CustomEvent)br.ReadInt16();
            switch (e)
            {
                case CustomEvent.Instantiate:
                    OpCustomInstantiateEvent(br);
                    break;
                case CustomEvent.RPC:
                    OpCustomRpcEvent(br);
                    break;
                case CustomEvent.PropertiesChange:
                    OpPropertiesChangedEvent(br);
                    break;
                case CustomEvent.CampChange:
                    OpCampChangeEvent(br);
                    break;
                case CustomEvent.Destory:
                    OpCustomDestoryEvent(br);
                    break;
                case CustomEvent.GlobalRPC:
                    OpCustomGlobalRpcEvent(br);
                    break;
            }

        }

    }

    /// <summary>
    /// 接收 Serialize广播
    /// </summary>
    void OnMsgSerialize(BinaryReader br)
    {
        print("on msg Serialize!");
        errorCode = br.ReadInt16(); //RangerDataType.Int16
        if (errorCode == 0)
        {
            // Layout: sender ID, short view count, byte flag, then for each view an int ID and
            // component data with no length prefix.
            string playerID = br.ReadUnicodeString();
            short viewCount = br.ReadInt16();
            // 0 matches SendSerialize, 1 matches SendStateSerialize.
            byte state = br.ReadByte();

            // If the sender is unknown, the whole payload is skipped.
            RangerPlayer player = RangerHandle.GetPlayer(playerID);

            

            if (player != null && player.views != null)
            {

                // Views are read in the order the sender wrote them. The data for each view can
                // only be consumed by matching components on the local copy.
                for (int i = 0; i < viewCount; i++)
                {
                    // GetView looks the ID up in this player's views.
                    int viewID = br.ReadInt32();
                    RangerView view = RangerHandle.GetView(player, viewID);

                    if (view != null && view.transform != null)
                    {
                        // The child hierarchy is walked the same way as in SendStateSerialize, so
                        // in state 1 each child's state components read the bytes the sender's
                        // matching child wrote.
                        RangerView[] views = view.transform.GetComponentsInChildren<RangerView>();

                        foreach (var childView in views)
                        {
                        // In state 0 only the top view reads, and it reads all of its components.
                        // The sender writes exactly one component per view, so a local view with
                        // extra components would read too far.
                        if (state == 0)
                        {

                                // SendSerialize writes the top view's one component only
                                if (childView == view && childView.components != null)
                                {
                                    foreach (var component in childView.components)
                                    {
                                        IRunObservable c1 = component as IRunObservable;
                                        c1.OnRangerSerializeRead(br);
                                    }

                                }
                            }
                        else if (state == 1)
                        {
                                // In state 1 every view in the hierarchy reads its stateComponents
                                // in order, even one whose count differs from the sender's.
                                if (childView.stateComponents != null)
                                {
                                    foreach (var component in childView.stateComponents)
                                    {
                                        IRunObservable c2 = component as IRunObservable;
                                        c2.OnRangerSerializeRead(br);
                                    }
                                }
                            }
                        }

                }
                    else
                    {
                        // no length on the wire: the unknown view's bytes, and so the views after it, cannot be found
                        break;
                    }

                }
            }


        }

    }

    /// <summary>
    /// 接收 游戏开始
    /// </summary>
    /// <param name="br"></param>
    void OnMsgGameStart(BinaryReader br) {
        print("msg game start ! ");

        // Game start gives the battle server's address: an ASCII host string followed by an
        // unsigned short port.
        errorCode = br.ReadInt16(); //RangerDataType.Int16
        if (errorCode == 0)
        {
            string ip = br.ReadASCIIString();
            ushort port = br.ReadUInt16();
            // The ushort port widens to ConnectBattle's int. The battle connection's OnConnect
            // then sends registration and activates UDP.
            ConnectBattle(ip, port);
        }

    }

    /// <summary>
    /// Reads no error code; the message alone triggers the scene load.
    /// </summary>
    void OnMsgAllReady(BinaryReader br)
    {
        print("On msg all ready");

        // Each mode loads its own scene. Custom mode goes through the Loading scene, and modes
        // outside the switch load nothing.
        switch (GlobalManager.modeCategory)
        {
            case ModeCategory.Melee:
                SceneManager.LoadScene(Scene.Melee.ToString());
                break;
            case ModeCategory.Team:
                SceneManager.LoadScene(Scene.Team.ToString());
                break;
            case ModeCategory.Custom:
                SceneManager.LoadScene(Scene.Loading.ToString());
                break;
            case ModeCategory.Royale:
                SceneManager.LoadScene(Scene.Royale.ToString());
                break;
            case ModeCategory.MatchCustom:
                // MatchCustom takes the chosen battle mode, stores it as the current mode, and
                // loads the scene named by that enum value. Any later check of modeCategory then
                // sees the battle mode.
                ModeCategory t = GlobalManager.MatchBattleModeCategory;

                GlobalManager.modeCategory = t;
                
                SceneManager.LoadScene(t.ToString());
                break;
        }
    }

    /// <summary>
    /// Reads the error code and a short notice value, and only logs them.
    /// </summary>
    void OnMsgNoticeMessage(BinaryReader br)
    {
        print("On msg notice Message");
        errorCode = br.ReadInt16(); //RangerDataType.Int16

        print("error code:" + errorCode);

        short noticeMessage = br.ReadInt16();

        print("notice message:" + noticeMessage);

    }

    /// <summary>
    /// Answer to SendAskFriendListState: the error code, a short count, then one short status per
    /// friend.
    /// </summary>
    void OnMsgAskFriendListState(BinaryReader br)
    {
        print("On msg ask friend list state");
        errorCode = br.ReadInt16(); //RangerDataType.Int16

        if (errorCode == 0)
        {


            // The count must not exceed ObteZowork.FriendList.Count, because entries are indexed
            // by position.
            short count = br.ReadInt16();

            for (int i = 0; i < count; i++)
            {

                FriendStaus friendState = (FriendStaus)br.ReadInt16();

                // The i-th status belongs to the i-th friend, so the FriendList order must not
                // change between the request and the reply.
                RangerFriend friend = ObteZowork.FriendList[i];

                if (friend != null)
                {
                    friend.FriendStaus = friendState;
                }
            }

            // Raised once, after all statuses are applied, and without arguments.
            SendMessage(RangerMesageEvent.OnAskFriendListState.ToString());

        }
    }

    /// <summary>
    /// Dispatches on a short event code after the error code, in the same way as OnMsgOpCustom.
    /// </summary>
    void OnMsgPlayerInteract(BinaryReader br)
    {
        print("on msg player interact!");
        errorCode = br.ReadInt16(); //RangerDataType.Int16
        if (errorCode == 0)
        {
            PlayerInteractEvent e = (PlayerInteractEvent)br.ReadInt16();
            switch (e)
            {
                case PlayerInteractEvent.MatchInvite:
                    PlayerInteractMatchInviteEvent(br);
                    break;
                // SendMessage interactions are accepted but their payload is not read.
                case PlayerInteractEvent.SendMessage:
                    break;
                case PlayerInteractEvent.FriendMessageNotify:
                    PlayerInteractFriendMessageNotifyEvent(br);
                    break;
            }

        }
    }

    /// <summary>
    /// A successful reply loads the Loading scene through GlobalManager.loadScene rather than
    /// through SceneManager.
    /// </summary>
    void OnMsgTeamQueueUp(BinaryReader br)
    {
        print("on msg team queue up!");
        errorCode = br.ReadInt16(); //RangerDataType.Int16
        if (errorCode == 0)
        {
            // No payload beyond the error code is read.
            GlobalManager.loadScene(Scene.Loading.ToString());
        }
    }

    /// <summary>
    /// Reads nothing, not even the error code, so every LeaveQueue reply raises OnLeaveQueue.
    /// </summary>
    void OnMsgLeaveQueue(BinaryReader br)
    {
        print("on msg leave queue up!");

      

        // Receivers get no argument and cannot tell a failure from a success.
        SendMessage(RangerMesageEvent.OnLeaveQueue.ToString());


    }

    #region 玩家互动

    /// <summary>
    /// Reads the inviter's name and room ID written by SendPlayerInteractMatchInvite.
    /// </summary>
    void PlayerInteractMatchInviteEvent(BinaryReader br)
    {
        string playerName = br.ReadUnicodeString();
        int roomID = br.ReadInt32();

        // Example: an invite with room 0 or an empty name is dropped without any event.
        if (!string.IsNullOrEmpty(playerName)&& roomID>0)
        {
            // The object array is passed as the single SendMessage argument, so a receiver takes
            // one object[] holding the name and the room ID.
            SendMessage(RangerMesageEvent.OnReceiveMatchInvite.ToString(), new object[] { playerName, roomID });
        }

    }


    /// <summary>
    /// Nothing follows the event code for this interaction, so the reader is not touched.
    /// </summary>
    void PlayerInteractFriendMessageNotifyEvent(BinaryReader br)
    {
        SendMessage(RangerMesageEvent.OnReceiveFriendMessageNotify.ToString());
    }


    #endregion

    #region 自定义广播事件

    /// <summary>
    /// Reads the fields SendOpCustomInstantiate wrote after the target and event codes.
    /// </summary>
    void OpCustomInstantiateEvent(BinaryReader br)
    {
        print("Op Custom Instantiate Event! ");

        // 获取对象名称  
        string userID = br.ReadUnicodeString();
        string objName = br.ReadUnicodeString();

        // The category short is converted back to ViewCategory on the event object.
        short category = br.ReadInt16();

        float x = br.ReadSingle();
        float y = br.ReadSingle();
        float z = br.ReadSingle();

        Vector3 position = new Vector3(x, y, z);
      

        InstantiateEvent e = new InstantiateEvent();
        e.UserID = userID;
        e.ObjectName = objName;
        e.Position = position;
        e.ViewCategory = (ViewCategory)category;

        
        // Outside a battle scene the event is queued in RangerHandle.instantiateQueue instead of
        // applied, so objects from other clients are not created in the wrong scene.
        if (RangerHandle.isInBattleScene)
        {
            
            RangerHandle.Instantiate(e);

        }
        else
        {
            RangerHandle.instantiateQueue.Add(e);
        }
        

    }

    /// <summary>
    /// Mirrors SendOpCustomRpc: owner, view ID, method, int length, then the bytes when the length
    /// is above 0.
    /// </summary>
    void OpCustomRpcEvent(BinaryReader br)
    {
        print("Op Custom Rpc Event! ");

        // 获取对象名称  
        string userID = br.ReadUnicodeString();
        int viewID= br.ReadInt32();

        string method = br.ReadUnicodeString();

        // A length of 0 means no bytes follow, and MethodParam stays null.
        int paramLength = br.ReadInt32();

        object param = null;

        // A negative length also skips the read, like 0.
        if (paramLength > 0)
        {
            byte[] bytesParam = br.ReadBytes(paramLength);

            param = bytesParam.BytesToObject();
        }

        RPCEventModel e = new RPCEventModel();
        e.UserID = userID;
        e.ViewID = viewID;
        e.Method = method;
        e.MethodParam = param;


        // Outside a battle scene the RPC is kept in rpcEventModelQueue instead of being run.
        if (RangerHandle.isInBattleScene)
        {

            RangerHandle.RPCHandle(e);

        }
        else
        {
            RangerHandle.rpcEventModelQueue.Add(e);
        }


    }

    /// <summary>
    /// Mirrors SendOpCustomGlobalRpc: method, int length, optional bytes. No view is addressed.
    /// </summary>
    void OpCustomGlobalRpcEvent(BinaryReader br)
    {
        print("Op Custom Rpc Event! ");

        string method = br.ReadUnicodeString();

        int paramLength = br.ReadInt32();

        object param = null;

        if (paramLength > 0)
        {
            byte[] bytesParam = br.ReadBytes(paramLength);

            param = bytesParam.BytesToObject();
        }

        GlobalRPCEventModel e = new GlobalRPCEventModel();
        e.Method = method;
        e.MethodParam = param;
        // Carries this component as the event's mono, which GlobalRPCHandle receives along with
        // the method.
        e.mono = this;
        if (RangerHandle.isInBattleScene)
        {

            RangerHandle.GlobalRPCHandle(e);

        }
        else
        {
            RangerHandle.globalRpcEventModelQueue.Add(e);
        }


    }

    /// <summary>
    /// Mirrors SendOpCustomProperties: a short target, a userID for Player only, then an int length
    /// and the bytes.
    /// </summary>
    void OpPropertiesChangedEvent(BinaryReader br)
    {
        print("Op Properties  Event! ");

        Hashtable changedHashTable = new Hashtable();
        // Any other target value matches no case, and nothing after it is read.
        short changedTargetBytes = br.ReadInt16();

        PropertiesChangedTarget changedResult = (PropertiesChangedTarget)changedTargetBytes;
        switch (changedResult)
        {
            case PropertiesChangedTarget.Room:
                if (ObteZowork.room != null)
                {
                    // The length and bytes are read only while a room exists.
                    int htBytesLength = br.ReadInt32();
                    byte[] bytesParams = br.ReadBytes(htBytesLength);
                    changedHashTable = bytesParams.BytesToObject() as Hashtable;
                    RangerHandle.SetMessageRoomProperties(changedHashTable);

                }

                // Raised whether or not a room existed, and the argument is the
                // PropertiesChangedTarget value.
                SendMessage(RangerMesageEvent.OnPropertiesChange.ToString(), changedResult);

                break;
            case PropertiesChangedTarget.Player:
                // The userID is always read, and the Hashtable only when the player is found
                // locally.
                string userID = br.ReadUnicodeString();
                RangerPlayer player = RangerHandle.GetPlayer(userID);
                if (player != null)
                {
                    int htBytesLength = br.ReadInt32();
                    byte[] bytesParams = br.ReadBytes(htBytesLength);
                    changedHashTable = bytesParams.BytesToObject() as Hashtable;
                    RangerHandle.SetMessagePlayerProperties(changedHashTable, player);
                }
                // The event names the player even when no local player matched.
                SendMessage(RangerMesageEvent.OnPlayerPropertiesChange.ToString(), userID);

                break;
        }


 
    }

    /// <summary>
    /// Mirrors SendOpCustomCampChange: ID, camp, flag, then a count and pairs when the flag is 1.
    /// </summary>
    void OpCampChangeEvent(BinaryReader br)
    {
        print("Op Camp Change  Event! ");

        string userID = br.ReadUnicodeString();

        Camp camp = (Camp)br.ReadInt16();

        RangerPlayer player = RangerHandle.GetPlayer(userID);
        Camp oldCamp;
        // The OnCampChanged event fires only when the camp really changed, so repeats of the same
        // camp stay silent.
        if (player != null)
        {
            oldCamp = player.Camp;
            player.Camp = camp;
            // 触发变阵营事件
            if (oldCamp != camp)
            {
                CampChangeMessage(userID);
            }
        }


        // 其他关联玩家的阵营同步
        short flag = br.ReadInt16();

        // Flag 1 means the master attached every room member's camp, and flag 0 means nothing more
        // follows.
        if (flag == 1)
        {
            // Each pair is read even when its player is unknown locally, so the reader stays
            // aligned.
            short other = br.ReadInt16();
            if (other > 0)
            {
                for (int i = 0; i < other; i++)
                {
                    string userID1 = br.ReadUnicodeString();
                    Camp camp1 = (Camp)br.ReadInt16();

                    RangerPlayer player1 = RangerHandle.GetPlayer(userID1);

                    if (player1 != null)
                    {
                        Camp oldCamp1 = player1.Camp;
                        player1.Camp = camp1;

                        // 触发变阵营事件
                        if (oldCamp1 != camp1)
                        {
                            CampChangeMessage(userID1);
                        }
                    }


                }
            }
        }

    }

    /// <summary>
    /// Every camp event is raised through here, with the changed player's ID as the argument.
    /// </summary>
    void CampChangeMessage(string userID)
    {
        SendMessage(RangerMesageEvent.OnCampChanged.ToString(), userID);
    }

    /// <summary>
    /// Reads the owner and view ID written by SendOpCustomDestory, and destroys the view only if it
    /// exists locally.
    /// </summary>
    void OpCustomDestoryEvent(BinaryReader br)
    {
        print("Op Custom Destory Event! ");

        string userID = br.ReadUnicodeString();
        int viewID = br.ReadInt32();

        // Looks the view up by owner ID and view ID, and passes a found view to
        // RangerHandle.RangerDestroy.
        RangerView view = RangerHandle.GetView(userID, viewID);


        if (view != null)
        {
            RangerHandle.RangerDestroy(view);
        }
        

    }


    #endregion

    #endregion

    /// <summary>
    /// 获取Ping值
    /// </summary>
    /// <returns></returns>
    public int GetPing()
    {
        // Reports the battle connection's rtt while it is connected, and the first connection's
        // rtt otherwise.
        if (ForwardProxyBattle != null)
        {
            if (ForwardProxyBattle.Connected)
            {
                return ForwardProxyBattle.rtt;
            }
        }

        return ForwardProxy.rtt;
    }

    /// <summary>
    /// 网络是否连通
    /// </summary>
    /// <returns></returns>
    public bool Connected()
    {
        // Reflects only the first connection; the battle link's state does not affect the result.
        return  ForwardProxy.Connected;
    }



    /// <summary>
    /// Two timers run independently. Example: at 60 fps the 0.2 s send happens every 12 or 13
    /// frames and the 1.5 s send about every 90.
    /// </summary>
    void Update() {
        // Nothing is sent outside battle scenes or while ObteZowork.OffLine is set, and the timers
        // are not reset.
        if (RangerHandle.isInBattleScene && !ObteZowork.OffLine)
        {
            // The timer is reset to the current time, not advanced by the interval, so a late
            // frame pushes all later sends back.
            if (Time.time - timeCache >= SERIALIZE_INTERVAL)
            {

                SendSerialize();

                timeCache = Time.time;

            }


            if (Time.time - timeCacheState >= STATE_SERIALIZE_INTERVAL)
            {

                SendStateSerialize();

                timeCacheState = Time.time;

            }
        }
        

    }
}
