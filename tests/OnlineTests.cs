using System.IO;
using System.Linq;
using BelvoTix;
using ObteZo;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static NetworkTests;

/// <summary>
/// Two players in one online Melee match against the server stand-in on the fixed lobby port: Alice is this process
/// (Splash's NetManager, then Loading's queue-up), Bob a raw socket speaking the framing.
/// </summary>
public class OnlineTests
{
    [Fact]
    public void TanksSpawnMoveScoreAndRunRpcsOnTheOtherSide()
    {
        using (StartServer())
        using (RawPlayer bob = new RawPlayer())
        {
            Tank alice = Match(bob, false);
            Assert.True(ObteZowork.IsMasterClient);
            BinaryReader spawn = OwnSpawn(bob);
            Assert.Equal(ObteZowork.userID, Str(spawn));
            string prefab = Str(spawn);
            Assert.Equal(alice.name, System.IO.Path.GetFileName(prefab) + "(Clone)");
            spawn.ReadInt16();
            Assert.True(Vector3.Distance(alice.transform.position, new Vector3(spawn.ReadSingle(), spawn.ReadSingle(), spawn.ReadSingle())) < 0.1f);

            // Bob's tank appears where he spawned it, moves with his stream, takes his score and runs his RPCs,
            // the level text's among them (sent with no [RunRPC] mark).
            Tank tank = BobSpawns(bob, prefab);
            Assert.Equal(new Vector3(5, 0, 5), tank.transform.position);
            Assert.False(tank.rangerView.isMine);
            bob.Send(UserMessage.Serialize, w => { Str(w, "bob"); w.Write((short)1); w.Write((byte)0); w.Write(1); foreach (float f in new[] { 8f, 0, 5, 0, 0, 0, 1 }) w.Write(f); });
            bob.Send(UserMessage.Serialize, w => { Str(w, "bob"); w.Write((short)1); w.Write((byte)1); w.Write(1); w.Write(2); w.Write(1); w.Write(30); });
            bob.Rpc("bob", 1, "RefreshLevelText", 3);
            bob.Rpc("bob", 1, "ShowExpressionRPC", "smile");
            Pump(() => Vector3.Distance(tank.transform.position, new Vector3(8, 0, 5)) < 0.01f && tank.TotalScore == 30 && tank.expressionPanel.activeSelf);
            Assert.Equal(new[] { 2, 1 }, new[] { tank.KillCount, tank.DeadCount });
            Assert.Equal("3", tank.levelText.text);

            // A state frame led by a view Alice no longer has (its kill count 1): the tank's values are not read from its bytes.
            bob.Send(UserMessage.Serialize, w => { Str(w, "bob"); w.Write((short)2); w.Write((byte)1); foreach (int n in new[] { 99, 1, 0, 0, 1, 2, 1, 30 }) w.Write(n); });
            bob.Rpc("bob", 1, "RefreshLevelText", 4);
            Pump(() => tank.levelText.text == "4");
            Assert.Equal(new[] { 2, 1, 30 }, new[] { tank.KillCount, tank.DeadCount, tank.TotalScore });

            // Alice's experience bar refresh and her state stream reach Bob.
            alice.TotalScore = 12;
            alice.AddTankExperience(1);
            Host.Wait(1.6f);
            object[] rpc;
            do
            {
                BinaryReader r = bob.Read(UserMessage.OpCustom);
                rpc = r.ReadInt16() == 0 && r.ReadInt16() == (short)CustomEvent.RPC ? new object[] { Str(r), r.ReadInt32(), Str(r) } : new object[3];
            } while (!"RefreshExperienceBar".Equals(rpc[2]));
            Assert.Equal(new object[] { ObteZowork.userID, alice.rangerView.ID }, rpc.Take(2));
            BinaryReader state;
            do
            {
                state = bob.Read(UserMessage.Serialize);
                state.BaseStream.Position = 2;
            } while (Str(state) == null || state.ReadInt16() == 0 || state.ReadByte() != 1);
            Assert.Equal(new[] { alice.rangerView.ID, 0, 0, 12 }, new[] { state.ReadInt32(), state.ReadInt32(), state.ReadInt32(), state.ReadInt32() });

            // The match ends: Alice's computer count check stops before she leaves the room.
            Host.Find<MeleeController>().timeCache = MeleeController.MATCH_TIME;
            Host.Wait(9);
            Assert.True(ObteZowork.room == null && Host.Find<GameEndPanel>() != null);
            Assert.Empty(Engine.errors);
        }
    }

    [Fact]
    public void WhenTheMasterLeavesTheOtherTakesOverAndReturnLeavesTheRoom()
    {
        using (StartServer())
        using (RawPlayer bob = new RawPlayer())
        {
            Match(bob, true);
            Assert.False(ObteZowork.IsMasterClient);
            Assert.Empty(GameObject.FindGameObjectsWithTag("Enemy"));
            BinaryReader spawn = OwnSpawn(bob);
            Str(spawn);
            Tank tank = BobSpawns(bob, Str(spawn));
            for (int i = 0; i < 4; i++) BobSpawns(bob, "Tanks/Enemy1", ViewCategory.Scene, 10 * i);
            Pump(() => GameObject.FindGameObjectsWithTag("Enemy").Length == 4);

            // Bob leaves: Alice takes over his four computers once, and keeps them all.
            bob.Send(UserMessage.LeaveRoom, null);
            Pump(() => ObteZowork.IsMasterClient && tank == null);
            Host.Wait(3);
            Assert.NotEmpty(GameObject.FindGameObjectsWithTag("ExperienceCube"));
            Assert.Equal(new[] { 4, 4 }, new[] { GameObject.FindGameObjectsWithTag("Enemy").Length, Host.Find<MeleeController>().enemys.Count });

            Host.Press(() => Host.Find<MeleeUIController>().ShowSetPanel());
            Host.Press(Host.Find<SetPanel>().Return);
            Assert.Null(ObteZowork.room);
            Host.Wait(2);
            Assert.Equal("Main", SceneManager.activeSceneName);
        }
    }

    [Fact]
    public void CancelLeavesTheQueueAndACustomRoomLoadsTheModeItsMasterSet()
    {
        using (StartServer())
        using (RawPlayer bob = new RawPlayer())
        {
            Host.Boot("Splash");
            GameData.initUserData();
            Pump(() => ObteZowork.Connected);
            GlobalManager.modeCategory = ModeCategory.Melee;
            SceneManager.Load("Loading");
            Host.Wait(0.1f);
            Host.Press(Host.Find<LoadingController>().CancelButtonClick);
            Pump(() => SceneManager.activeSceneName == "Main");
            System.Threading.Thread.Sleep(1500);
            Host.Wait(0.1f);
            Assert.Equal("Main", SceneManager.activeSceneName);

            // Alice makes a custom room and sets its mode; Bob joins and starts it; her Loading reads the mode.
            GlobalManager.modeCategory = ModeCategory.Custom;
            NetWorkSend.Instance.SendCreateRoom(2);
            Pump(() => ObteZowork.room != null);
            Host.Find<MatchBattlePanel>().SetCustomBateleMode(ModeCategory.Team);
            bob.Send(UserMessage.JoinRoom, w => { Str(w, "bob"); w.Write(ObteZowork.room.ID); Str(w, "Bob"); });
            Pump(() => ObteZowork.room.playerList.Count == 2);
            bob.Send(UserMessage.RoomToBattle, null);
            Pump(() => SceneManager.activeSceneName == "Loading");
            Pump(() => Tank.LocalPlayerInstance != null);
            Assert.Equal(new object[] { "Team", ModeCategory.Team, Camp.Red }, new object[] { SceneManager.activeSceneName, GlobalManager.modeCategory, Tank.LocalPlayerInstance.GetComponent<Tank>().Camp });
        }
    }

    /// <summary>Alice and Bob queue for Melee (Bob first when he is to be master) and Alice's Melee scene is in.</summary>
    private static Tank Match(RawPlayer bob, bool bobFirst)
    {
        Host.Boot("Splash");
        GameData.initUserData();
        ObteZowork.playerName = "Alice";
        Pump(() => ObteZowork.Connected);
        if (bobFirst) QueueMelee(bob);
        GlobalManager.modeCategory = ModeCategory.Melee;
        SceneManager.Load("Loading");
        Host.Wait(0.1f);
        if (!bobFirst) QueueMelee(bob);
        Pump(() => Tank.LocalPlayerInstance != null && RangerHandle.isInBattleScene);
        Assert.Equal(new[] { "Melee", "Bob" }, new[] { SceneManager.activeSceneName, RangerHandle.GetPlayer("bob").NickName });
        return Tank.LocalPlayerInstance.GetComponent<Tank>();
    }

    /// <summary>Bob queues 100 ms apart from what Alice sent before and sends after, so that the server sees this order.</summary>
    private static void QueueMelee(RawPlayer bob)
    {
        System.Threading.Thread.Sleep(100);
        bob.Send(UserMessage.QueueUp, w => { Str(w, "bob"); Str(w, "Bob"); w.Write((short)0); w.Write((short)0); });
        System.Threading.Thread.Sleep(100);
    }

    /// <summary>Alice's own tank's spawn as Bob reads it, after the master's scene spawns; at the user id.</summary>
    private static BinaryReader OwnSpawn(RawPlayer bob)
    {
        while (true)
        {
            BinaryReader r = bob.Read(UserMessage.OpCustom);
            if (r.ReadInt16() != 0 || r.ReadInt16() != (short)CustomEvent.Instantiate) continue;
            long at = r.BaseStream.Position;
            Str(r);
            Str(r);
            if (r.ReadInt16() != (short)ViewCategory.Player) continue;
            r.BaseStream.Position = at;
            return r;
        }
    }

    /// <summary>Bob spawns at (x, 0, 5): his tank, returned once Alice has it, or a scene object.</summary>
    private static Tank BobSpawns(RawPlayer bob, string prefab, ViewCategory category = ViewCategory.Player, float x = 5)
    {
        bob.Send(UserMessage.OpCustom, w =>
        {
            w.Write((short)CustomTarget.Other);
            w.Write((short)CustomEvent.Instantiate);
            Str(w, "bob");
            Str(w, prefab);
            w.Write((short)category);
            foreach (float f in new[] { x, 0, 5 }) w.Write(f);
        });
        if (category != ViewCategory.Player) return null;
        Pump(() => RangerHandle.GetPlayer("bob").playerObject != null);
        return RangerHandle.GetPlayer("bob").playerObject.GetComponent<Tank>();
    }
}
