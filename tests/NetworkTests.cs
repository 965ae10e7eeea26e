using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using BelvoTix;
using ObteZo;
using UnityEngine;
using Xunit;

/// <summary>
/// The network layer: one player is this process (the NetManager of the Splash scene, as the host has it; the layer
/// holds a single connection), the other a raw socket speaking the framing, both against the server stand-in on
/// 127.0.0.1:30001, the port fixed in NetWorkSend.
/// </summary>
public class NetworkTests
{
    private const int LobbyPort = 30001;

    [Fact]
    public void TwoPlayersMeetInARoomTradeRpcsAndOneLeaves()
    {
        using (StartServer())
        {
            BootConnected("Alice");
            string alice = ObteZowork.userID;
            NetWorkSend.Instance.SendCreateRoom(2);
            Pump(() => ObteZowork.room != null);
            Assert.True(ObteZowork.IsMasterClient);
            using (RawPlayer bob = new RawPlayer())
            {
                bob.Send(UserMessage.JoinRoom, w => { Str(w, "bob"); w.Write(ObteZowork.room.ID); Str(w, "Bob"); });
                BinaryReader join = bob.Read(UserMessage.JoinRoom);
                Assert.Equal(0, join.ReadInt16());
                Assert.Equal(ObteZowork.room.ID, join.ReadInt32());
                Assert.Equal("bob", Str(join));
                Assert.Equal(alice, Str(join));
                Assert.Equal(2, join.ReadInt16());
                Assert.Equal(new[] { alice, "Alice" }, new[] { Str(join), Str(join) });
                Pump(() => ObteZowork.room.PlayerCount == 2);
                Assert.Equal("Bob", RangerHandle.GetPlayer("bob").NickName);

                // Alice's spawn reaches Bob; Bob's RPCs come back to her object, the one for an unknown view is dropped.
                ObteZowork.JoinBattleScene();
                Unit unit = ObteZowork.InstantiateSceneObject("TurretNPC", Vector3.zero).GetComponent<Unit>();
                BinaryReader spawn = bob.Read(UserMessage.OpCustom);
                Assert.Equal(new short[] { 0, (short)CustomEvent.Instantiate }, new[] { spawn.ReadInt16(), spawn.ReadInt16() });
                Assert.Equal(new[] { alice, "TurretNPC" }, new[] { Str(spawn), Str(spawn) });
                Engine.Frame();
                unit.LifeBase = 100;
                unit.Life = 100;
                bob.Rpc(alice, 99, "AddLifeRPC", -50);
                bob.Rpc(alice, unit.rangerView.ID, "AddLifeRPC", -30);
                Pump(() => unit.Life != 100);
                Assert.Equal(70, unit.Life);

                unit.AddLife(-20);
                BinaryReader rpc = bob.Read(UserMessage.OpCustom);
                Assert.Equal(new short[] { 0, (short)CustomEvent.RPC }, new[] { rpc.ReadInt16(), rpc.ReadInt16() });
                Assert.Equal(alice, Str(rpc));
                Assert.Equal(unit.rangerView.ID, rpc.ReadInt32());
                Assert.Equal("AddLifeRPC", Str(rpc));
                Assert.Equal(new object[] { -20 }, rpc.ReadBytes(rpc.ReadInt32()).BytesToObject());

                // Friend states in the order asked: Bob is online outside any room once he leaves, Carol is not online.
                bob.Send(UserMessage.LeaveRoom, null);
                Pump(() => ObteZowork.room.PlayerCount == 1);
                Assert.Null(RangerHandle.GetPlayer("bob"));
                List<RangerFriend> friends = new[] { "bob", "carol", alice }.Select(id => new RangerFriend { ID = id }).ToList();
                ObteZowork.FriendList = friends;
                ObteZowork.SendAskFriendListState(friends);
                Pump(() => friends[0].FriendStaus != FriendStaus.None);
                Assert.Equal(new[] { FriendStaus.Idle, FriendStaus.Offline, FriendStaus.InBattle }, friends.Select(f => f.FriendStaus).ToArray());
            }
            ObteZowork.LeaveRoom();
        }
    }

    [Fact]
    public void WrongRoomAndWrongMessageIdAreAnsweredAsTheCodeSays()
    {
        using (StartServer())
        {
            BootConnected("Alice");
            NetWorkSend.Instance.SendJoinRoom(4242);
            Pump(() => Host.Tip() != null);
            Assert.Equal(GameData.getText("901"), Host.Tip());
            Assert.Null(ObteZowork.room);

            // The server skips a message id it does not know and goes on answering on the same connection.
            using (RawPlayer dave = new RawPlayer())
            {
                dave.Send((UserMessage)99, w => w.Write(7));
                dave.Send(UserMessage.AskFriendListState, w => { Str(w, "dave"); w.Write((short)1); Str(w, "nobody"); });
                BinaryReader states = dave.Read(UserMessage.AskFriendListState);
                Assert.Equal(new short[] { 0, 1, (short)FriendStaus.Offline }, new[] { states.ReadInt16(), states.ReadInt16(), states.ReadInt16() });
            }
        }
    }

    [Fact]
    public void MessagesSentWhileTheServerIsSlowToReadAllArrive()
    {
        for (int i = 0; i < 600 && Listening(); i++) Thread.Sleep(100);
        TcpListener server = new TcpListener(System.Net.IPAddress.Loopback, LobbyPort);
        server.Start();
        try
        {
            BootConnected("Alice");
            using (TcpClient lobby = server.AcceptTcpClient())
            {
                // The server reads nothing for a second while the game asks 400 times for 500 friends' states.
                lobby.ReceiveTimeout = 3000;
                int asks = 0;
                Thread reader = new Thread(() =>
                {
                    Thread.Sleep(1000);
                    BinaryReader r = new BinaryReader(lobby.GetStream());
                    try { while (asks < 400) { ushort len = r.ReadUInt16(); if ((UserMessage)r.ReadUInt16() == UserMessage.AskFriendListState) asks++; r.ReadBytes(len - 4); } }
                    catch (IOException) { }
                });
                reader.Start();
                List<RangerFriend> friends = Enumerable.Range(0, 500).Select(i => new RangerFriend { ID = Guid.NewGuid().ToString("N") }).ToList();
                for (int i = 0; i < 400; i++) ObteZowork.SendAskFriendListState(friends);
                reader.Join();
                Assert.Equal(400, asks);
            }
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void OfflineRoomSpawnsRunsRpcsAndDestroysLocally()
    {
        Host.Fresh();
        ObteZowork.playerName = "Alice";
        ObteZowork.OffLine = true;
        Assert.True(ObteZowork.IsMasterClient);
        Assert.Equal("Alice", ObteZowork.room.playerList.Single().NickName);

        GameObject tank = ObteZowork.Instantiate("ObteZoManager", Vector3.zero);
        GameObject cube = ObteZowork.InstantiateSceneObject("TurretNPC", new Vector3(1, 0, 2));
        RangerView view = cube.GetComponent<RangerView>();
        Assert.Same(tank, ObteZowork.player.playerObject);
        Assert.Equal(new[] { 1, 2 }, ObteZowork.player.views.Select(v => v.ID));
        Assert.True(view.isMine);
        Assert.Equal(ViewCategory.Scene, view.ViewCategory);
        Assert.Equal(new Vector3(1, 0, 2), cube.transform.position);

        // RPC to All runs here by method name with the object[] arguments; to the others there is no one; an RPC
        // for an unknown view is logged and runs nothing.
        Unit unit = cube.GetComponent<Unit>();
        unit.LifeBase = 100;
        unit.Life = 100;
        view.RPC("AddLifeRPC", CustomTarget.All, -30);
        view.RPC("AddLifeRPC", CustomTarget.Othter, -30);
        string log = Logged(() => RangerHandle.RPCHandle(new RPCEventModel { UserID = ObteZowork.userID, ViewID = 9, Method = "AddLifeRPC", MethodParam = new object[] { -30 } }));
        Assert.Equal(70, unit.Life);
        Assert.Contains("unknown view", log);

        ObteZowork.Destory(cube);
        Host.Wait(0.1f);
        Assert.True(cube == null);
        Assert.Equal(new[] { tank }, ObteZowork.player.views.Select(v => v.gameObject));
        ObteZowork.LeaveRoom();
        Assert.Null(ObteZowork.room);
        ObteZowork.OffLine = false;
        ObteZowork.playerName = null;
    }

    // ---- the server stand-in on the fixed lobby port, the game's side and a raw second player ----

    /// <summary>The server stand-in, once the lobby port is free (another run may hold it for a while).</summary>
    internal static ServerProcess StartServer()
    {
        for (int i = 0; i < 600 && Listening(); i++) Thread.Sleep(100);
        ServerProcess server = new ServerProcess();
        for (int i = 0; i < 100 && !Listening(); i++) Thread.Sleep(100);
        return server;
    }

    private static bool Listening()
    {
        try { using (new TcpClient("127.0.0.1", LobbyPort)) return true; }
        catch (SocketException) { return false; }
    }

    /// <summary>Boots Splash, whose NetManager connects to the lobby, and waits for the connection.</summary>
    private static void BootConnected(string name)
    {
        Host.Boot("Splash");
        ObteZowork.OffLine = false;
        ObteZowork.playerName = name;
        Pump(() => ObteZowork.Connected);
    }

    /// <summary>Runs frames until the condition holds (network answers arrive on the clock, not on simulated time).</summary>
    internal static void Pump(Func<bool> condition)
    {
        for (int i = 0; i < 500 && !condition(); i++)
        {
            Engine.Frame();
            Thread.Sleep(10);
        }
        Assert.True(condition());
    }

    private static string Logged(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try { action(); }
        finally { Console.SetOut(console); }
        return log.ToString();
    }

    internal static void Str(BinaryWriter w, string s)
    {
        byte[] b = Encoding.Unicode.GetBytes(s);
        w.Write((ushort)b.Length);
        w.Write(b);
    }

    internal static string Str(BinaryReader r)
    {
        return Encoding.Unicode.GetString(r.ReadBytes(r.ReadUInt16()));
    }

    /// <summary>A second player as a plain socket: [u16 length][u16 message id][payload] frames.</summary>
    internal sealed class RawPlayer : IDisposable
    {
        private readonly TcpClient client = new TcpClient("127.0.0.1", LobbyPort) { ReceiveTimeout = 5000 };

        public void Send(UserMessage msg, Action<BinaryWriter> body)
        {
            MemoryStream frame = new MemoryStream();
            BinaryWriter w = new BinaryWriter(frame);
            w.Write((ushort)0);
            w.Write((ushort)msg);
            if (body != null) body(w);
            frame.Position = 0;
            w.Write((ushort)frame.Length);
            client.GetStream().Write(frame.ToArray(), 0, (int)frame.Length);
        }

        /// <summary>An RPC to every other member for a view, its arguments as the game serialises them.</summary>
        public void Rpc(string owner, int viewID, string method, params object[] args)
        {
            byte[] param = args.ObjectToBytes();
            Send(UserMessage.OpCustom, w =>
            {
                w.Write((short)CustomTarget.Other);
                w.Write((short)CustomEvent.RPC);
                Str(w, owner);
                w.Write(viewID);
                Str(w, method);
                w.Write(param.Length);
                w.Write(param);
            });
        }

        /// <summary>The payload of the next frame with this message id (others, like the state stream, are skipped).</summary>
        public BinaryReader Read(UserMessage msg)
        {
            BinaryReader r = new BinaryReader(client.GetStream());
            while (true)
            {
                ushort len = r.ReadUInt16();
                UserMessage id = (UserMessage)r.ReadUInt16();
                byte[] body = r.ReadBytes(len - 4);
                if (id == msg) return new BinaryReader(new MemoryStream(body));
            }
        }

        public void Dispose() { client.Close(); }
    }
}
