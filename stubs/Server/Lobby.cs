// Stand-in for the game's TCP lobby/battle server (what src/NetWorkSend.cs talks to): rooms,
// queues, forwarding. Frame: [u16 total length incl. itself][u16 UserMessage][payload], little-
// endian; strings are u16 byte count + UTF-16LE (the GameStart ip is ASCII). Replies start with an
// i16 error code (0 = ok). The battle connection that GameStart points to is this same server:
// a connection that sends UserRegistration while its user has another lobby connection is that
// user's battle connection, and room traffic goes there once it exists.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using ObteZo;

class Lobby
{
    class Conn
    {
        public Socket Socket;
        public User User;
    }

    class User
    {
        public string ID, Name = "";
        public Conn Lobby, Battle;
        public short Zone = -1, Rank, Camp;
        public DateTime QueuedAt;
        public Room Room;
    }

    class Room
    {
        public int ID, Capacity;
        public string Master;
        public List<User> Members = new List<User>();
        public DateTime StartAt = DateTime.MaxValue;
    }

    // Wire values of the game's enums as this server reads and writes them.
    const short TargetAll = 1;                                       // CustomTarget: Other = Othter = 0, All = 1
    const short Offline = 1, Idle = 2, InMatch = 3, InBattle = 4;    // FriendStaus: None = 0
    const short Red = 1, Blue = 2;                                   // Camp: None = 0
    const short TeamZone = 1;                                        // Zone: Melee 0, Team 1, Royale 2
    const short ErrNoRoom = 1, ErrRoomFull = 2;                      // ErrorCode
    static readonly Dictionary<short, int> Capacity = new Dictionary<short, int> { { 0, 6 }, { 1, 6 }, { 2, 10 } };

    readonly object gate = new object();
    readonly Dictionary<string, User> users = new Dictionary<string, User>();
    readonly Dictionary<int, Room> rooms = new Dictionary<int, Room>();
    readonly List<User> queue = new List<User>();
    readonly int port;
    readonly double wait;
    int nextRoom = 1;

    public Lobby(int port, double wait)
    {
        this.port = port;
        this.wait = wait;
    }

    public void Run()
    {
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Program.Log("tcp lobby on 127.0.0.1:" + port + ", queue wait " + wait + " s");
        new Thread(Tick) { IsBackground = true }.Start();
        while (true)
        {
            var c = new Conn { Socket = listener.AcceptSocket() };
            c.Socket.NoDelay = true;
            Program.Log("tcp connect " + c.Socket.RemoteEndPoint);
            new Thread(() => Read(c)) { IsBackground = true }.Start();
        }
    }

    void Read(Conn c)
    {
        var br = new BinaryReader(new NetworkStream(c.Socket));
        try
        {
            while (true)
            {
                ushort len = br.ReadUInt16();
                var msg = (UserMessage)br.ReadUInt16();
                byte[] body = br.ReadBytes(Math.Max(0, len - 4));
                if (len < 4 || body.Length < len - 4) break;
                lock (gate)
                {
                    try
                    {
                        Handle(c, msg, body);
                    }
                    catch (Exception e)
                    {
                        Program.Log("tcp bad " + msg + " from " + (c.User?.ID ?? "?") + ": " + e.Message);
                    }
                }
            }
        }
        catch (Exception)
        {
        }
        lock (gate) Drop(c);
    }

    static byte[] Frame(UserMessage msg, Action<BinaryWriter> body)
    {
        var ms = new MemoryStream();
        var w = new BinaryWriter(ms);
        w.Write((ushort)0);
        w.Write((ushort)msg);
        body?.Invoke(w);
        ms.Position = 0;
        w.Write((ushort)ms.Length);
        return ms.ToArray();
    }

    static void Str(BinaryWriter w, string s)
    {
        byte[] b = Encoding.Unicode.GetBytes(s ?? "");
        w.Write((ushort)b.Length);
        w.Write(b);
    }

    static string Str(BinaryReader r)
    {
        return Encoding.Unicode.GetString(r.ReadBytes(r.ReadUInt16()));
    }

    static void Send(Conn c, byte[] frame)
    {
        if (c == null) return;
        try
        {
            c.Socket.Send(frame);
        }
        catch (Exception)
        {
        }
    }

    // Room traffic goes on the battle connection once there is one.
    static void SendRoom(User u, byte[] frame)
    {
        Send(u.Battle ?? u.Lobby, frame);
    }

    static byte[] Ok(UserMessage msg)
    {
        return Frame(msg, w => w.Write((short)0));
    }

    User Bind(Conn c, string id, bool registration = false)
    {
        if (!users.TryGetValue(id, out User u)) users[id] = u = new User { ID = id };
        c.User = u;
        if (registration && u.Lobby != null && u.Lobby != c) u.Battle = c;
        else if (c != u.Battle) u.Lobby = c;
        return u;
    }

    void Handle(Conn c, UserMessage msg, byte[] body)
    {
        var r = new BinaryReader(new MemoryStream(body));
        User u = c.User;
        Room room = u?.Room;
        switch (msg)
        {
            case UserMessage.UserRegistration:
                u = Bind(c, Str(r), true);
                Program.Log("register " + u.ID + (c == u.Battle ? " (battle connection)" : " (lobby connection)"));
                break;
            case UserMessage.CreateRoom:
                u = Bind(c, Str(r));
                u.Name = Str(r);
                Leave(u);
                Unqueue(u);
                room = new Room { ID = nextRoom++, Capacity = r.ReadInt16() };
                rooms[room.ID] = room;
                Enter(room, u);
                Program.Log("room " + room.ID + " created by " + u.ID + " for " + room.Capacity);
                Send(u.Lobby, JoinFrame(room, u.ID));
                break;
            case UserMessage.JoinRoom:
            {
                u = Bind(c, Str(r));
                rooms.TryGetValue(r.ReadInt32(), out room);
                u.Name = Str(r);
                short err = room == null ? ErrNoRoom : room.Members.Count >= room.Capacity && u.Room != room ? ErrRoomFull : (short)0;
                if (err != 0)
                {
                    Program.Log("join room refused for " + u.ID + ": error " + err);
                    Send(u.Lobby, Frame(UserMessage.JoinRoom, w => w.Write(err)));
                    break;
                }
                if (u.Room != room)
                {
                    Leave(u);
                    Unqueue(u);
                    Enter(room, u);
                }
                Program.Log(u.ID + " joined room " + room.ID + " (" + room.Members.Count + "/" + room.Capacity + ")");
                byte[] f = JoinFrame(room, u.ID);
                foreach (User m in room.Members) Send(m.Lobby, f);
                break;
            }
            case UserMessage.QueueUp:
                u = Bind(c, Str(r));
                u.Name = Str(r);
                Leave(u);
                Unqueue(u);
                u.Zone = r.ReadInt16();
                u.Rank = r.ReadInt16();
                u.QueuedAt = DateTime.Now;
                queue.Add(u);
                Program.Log(u.ID + " queued in zone " + u.Zone + " (rank " + u.Rank + ")");
                break;
            case UserMessage.LeaveQueue:
                if (u != null) Unqueue(u);
                Program.Log((u?.ID ?? "?") + " left the queue");
                Send(c, Frame(UserMessage.LeaveQueue, null));
                break;
            case UserMessage.LeaveRoom:
                if (u != null) Leave(u);
                break;
            case UserMessage.RoomToBattle:
                if (room != null) StartBattle(room);
                break;
            case UserMessage.TeamQueueUp:
            {
                u = Bind(c, Str(r));
                room = u.Room;
                short mode = r.ReadInt16(), avgRank = r.ReadInt16(), n = r.ReadInt16();
                var team = new List<User>();
                for (int i = 0; i < n; i++)
                {
                    string id = Str(r);
                    string name = Str(r);
                    if (users.TryGetValue(id, out User m) && m.Lobby != null)
                    {
                        m.Name = name;
                        team.Add(m);
                    }
                }
                Program.Log(u.ID + " team queue (mode " + mode + ", rank " + avgRank + "): " + string.Join(",", team.Select(m => m.ID)));
                foreach (User m in team) Send(m.Lobby, Ok(UserMessage.TeamQueueUp));
                if (room == null)
                {
                    room = new Room { ID = nextRoom++, Capacity = team.Count };
                    rooms[room.ID] = room;
                    foreach (User m in team)
                    {
                        Leave(m);
                        Unqueue(m);
                        Enter(room, m);
                    }
                    foreach (User m in team) Send(m.Lobby, JoinFrame(room, m.ID));
                }
                room.StartAt = DateTime.Now.AddSeconds(wait);
                break;
            }
            case UserMessage.SwitchMaster:
            {
                if (room == null || room.Members.Count < 2) break;
                int i = room.Members.FindIndex(m => m.ID == room.Master);
                room.Master = room.Members[(i + 1) % room.Members.Count].ID;
                Program.Log("room " + room.ID + " master is now " + room.Master);
                byte[] f = Frame(UserMessage.SwitchMaster, w => { w.Write((short)0); Str(w, room.Master); });
                foreach (User m in room.Members) SendRoom(m, f);
                break;
            }
            case UserMessage.OpCustom:
            {
                if (room == null) break;
                short target = r.ReadInt16();
                byte[] f = Frame(UserMessage.OpCustom, w => { w.Write((short)0); w.Write(body, 2, body.Length - 2); });
                foreach (User m in room.Members)
                    if (m != u || target == TargetAll) SendRoom(m, f);
                break;
            }
            case UserMessage.Serialize:
            {
                if (room == null) break;
                byte[] f = Frame(UserMessage.Serialize, w => { w.Write((short)0); w.Write(body); });
                foreach (User m in room.Members)
                    if (m != u) SendRoom(m, f);
                break;
            }
            case UserMessage.AskFriendListState:
            {
                u = Bind(c, Str(r));
                short n = r.ReadInt16();
                var states = new List<short>();
                for (int i = 0; i < n; i++) states.Add(State(Str(r)));
                Send(c, Frame(UserMessage.AskFriendListState, w =>
                {
                    w.Write((short)0);
                    w.Write((short)states.Count);
                    foreach (short s in states) w.Write(s);
                }));
                Program.Log(u.ID + " asked friend states: " + string.Join(",", states));
                break;
            }
            case UserMessage.PlayerInteract:
            {
                string to = Str(r);
                int at = (int)r.BaseStream.Position;
                users.TryGetValue(to, out User t);
                Program.Log("interact from " + (u?.ID ?? "?") + " to " + to + (t?.Lobby == null ? " (offline, dropped)" : ""));
                if (t?.Lobby != null) Send(t.Lobby, Frame(UserMessage.PlayerInteract, w => { w.Write((short)0); w.Write(body, at, body.Length - at); }));
                break;
            }
            default:
                Program.Log("tcp unhandled " + msg);
                break;
        }
    }

    short State(string id)
    {
        if (!users.TryGetValue(id, out User u) || (u.Lobby == null && u.Battle == null)) return Offline;
        if (u.Room != null) return InBattle;
        return u.Zone >= 0 ? InMatch : Idle;
    }

    // JoinRoom: err, room id, the user who joined, master, then every member as RangerPlayer.Read
    // reads it: str ID, str NickName, i16 Camp.
    static byte[] JoinFrame(Room room, string joined)
    {
        return Frame(UserMessage.JoinRoom, w =>
        {
            w.Write((short)0);
            w.Write(room.ID);
            Str(w, joined);
            Str(w, room.Master);
            w.Write((short)room.Members.Count);
            foreach (User m in room.Members)
            {
                Str(w, m.ID);
                Str(w, m.Name);
                w.Write(m.Camp);
            }
        });
    }

    void Enter(Room room, User u)
    {
        room.Members.Add(u);
        u.Room = room;
        if (room.Master == null) room.Master = u.ID;
    }

    void Unqueue(User u)
    {
        queue.Remove(u);
        u.Zone = -1;
    }

    void Leave(User u)
    {
        Room room = u.Room;
        if (room == null) return;
        room.Members.Remove(u);
        u.Room = null;
        u.Camp = 0;
        Program.Log(u.ID + " left room " + room.ID);
        if (room.Members.Count == 0)
        {
            rooms.Remove(room.ID);
            return;
        }
        if (room.Master == u.ID) room.Master = room.Members[0].ID;
        byte[] f = Frame(UserMessage.LeaveRoom, w => { w.Write((short)0); Str(w, u.ID); Str(w, room.Master); });
        foreach (User m in room.Members) Send(m.Lobby, f);
    }

    void Drop(Conn c)
    {
        Program.Log("tcp disconnect " + (c.User?.ID ?? "?"));
        try
        {
            c.Socket.Close();
        }
        catch (Exception)
        {
        }
        User u = c.User;
        if (u == null) return;
        if (u.Lobby == c)
        {
            u.Lobby = null;
            Unqueue(u);
        }
        if (u.Battle == c) u.Battle = null;
        if (u.Lobby == null && u.Battle == null) Leave(u);
    }

    // GameStart sends the client to this same server for its battle connection, then AllReady
    // loads the battle scene.
    void StartBattle(Room room)
    {
        room.StartAt = DateTime.MaxValue;
        Program.Log("room " + room.ID + " to battle: " + string.Join(",", room.Members.Select(m => m.ID)));
        byte[] start = Frame(UserMessage.GameStart, w =>
        {
            w.Write((short)0);
            byte[] ip = Encoding.ASCII.GetBytes("127.0.0.1");
            w.Write((ushort)ip.Length);
            w.Write(ip);
            w.Write((ushort)port);
        });
        byte[] ready = Frame(UserMessage.AllReady, null);
        foreach (User m in room.Members) Send(m.Lobby, start);
        foreach (User m in room.Members) Send(m.Lobby, ready);
    }

    // A zone's queue becomes a room when it reaches the zone's capacity, or when its oldest player
    // has waited the queue wait; team queue-ups start after the wait too.
    void Tick()
    {
        while (true)
        {
            Thread.Sleep(200);
            lock (gate)
            {
                DateTime now = DateTime.Now;
                foreach (short zone in queue.Select(q => q.Zone).Distinct().ToList())
                {
                    List<User> waiting = queue.Where(q => q.Zone == zone).ToList();
                    int cap = Capacity.TryGetValue(zone, out int v) ? v : 6;
                    if (waiting.Count < cap && (now - waiting[0].QueuedAt).TotalSeconds < wait) continue;
                    var room = new Room { ID = nextRoom++, Capacity = cap };
                    rooms[room.ID] = room;
                    foreach (User m in waiting.Take(cap))
                    {
                        Unqueue(m);
                        m.Camp = zone == TeamZone ? (room.Members.Count % 2 == 0 ? Red : Blue) : (short)0;
                        Enter(room, m);
                    }
                    Program.Log("zone " + zone + " queue filled room " + room.ID);
                    foreach (User m in room.Members) Send(m.Lobby, JoinFrame(room, m.ID));
                    StartBattle(room);
                }
                foreach (Room room in rooms.Values.Where(x => x.StartAt <= now).ToList()) StartBattle(room);
            }
        }
    }
}
