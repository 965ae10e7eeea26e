/*
 * Drives the lobby's social panels end to end against a locally started server: friend search and
 * requests, gold gifts, rank boards, invite codes and team rooms. Each test builds a fresh save
 * with Lobby. Be switches which device id that save speaks for, so one process can act as both
 * players over HTTP. A RawPlayer socket plays the other side over TCP, writing messages through
 * Str and reading the replies. Pump is given the condition each step waits on, and Host presses
 * buttons, finds components and reads the current tip. Ids must reach the server before they can
 * be searched, invited or ranked.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using BelvoTix;
using ObteZo;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static NetworkTests;

/// <summary>
/// Rank, friends, invite code and team-up room through the lobby's panels against the server stand-in. The game's
/// player is this process; a second player is the same save under another device id (HTTP) or a raw socket (TCP).
/// </summary>
public class SocialTests
{
    /// <summary>
    /// Both sides of the friendship come from one save. Alice's panels act as alice, then Be("bob")
    /// and Be("alice") flip the save so the same open lobby serves each player in turn. Meanwhile
    /// bob's socket receives the TCP notify.
    /// </summary>
    [Fact]
    public void TwoPlayersBefriendThenGiftAndCollectGold()
    {
        using (StartServer())
        using (RawPlayer bob = new RawPlayer())
        {
            // Bob's socket registers as bob so the server can forward Alice's friend notify to it.
            bob.Send(UserMessage.UserRegistration, w => Str(w, "bob"));
            Be("bob");
            // A friend-list call made under an id is what puts that player on the server's list,
            // as the rank test shows. Without it, Alice's search below would find nobody.
            ApiManager.GetFriendList();
            Lobby("alice", true);
            FriendPanel friends = Open<FriendPanel>(ui => ui.ShowFriendPanel());
            Host.Press(friends.AddButtonClick);
            FriendAddPanel add = Host.Find<FriendAddPanel>();
            add.searchText.text = "nobody";
            Host.Press(add.onSearch);
            Assert.True(add.noDataText.activeSelf);
            // The search text Bo finds Bob, so a search matches part of a name. The level column
            // shows rank title 0 because nothing has raised his progress.
            add.searchText.text = "Bo";
            Host.Press(add.onSearch);
            FriendAddPanelItem found = Host.Find<FriendAddPanelItem>();
            Assert.Equal(new[] { "Bob", GlobalManager.GetRankTitle(0) }, new[] { found.playerName.text, found.levelText.text });
            Host.Press(found.sendFriendRequest);
            // After sending, the row hides its request button and shows its tip instead.
            Assert.True(found.tipText.activeSelf && !found.requestButton.gameObject.activeSelf);
            // The server forwards a FriendMessageNotify to bob's socket; the message starts with a
            // 0 short before the event.
            BinaryReader notify = bob.Read(UserMessage.PlayerInteract);
            Assert.Equal(new short[] { 0, (short)PlayerInteractEvent.FriendMessageNotify }, new[] { notify.ReadInt16(), notify.ReadInt16() });

            // Bob back in the lobby: the badge counts the request; he accepts it and gives Alice gold from his list.
            Be("bob");
            FriendButton badge = Host.Find<FriendButton>();
            // Disabling and enabling the badge makes it take its count again, now under bob's id,
            // and that count is Alice's one request.
            badge.gameObject.SetActive(false);
            badge.gameObject.SetActive(true);
            Assert.Equal("1", badge.messageCount.text);
            Host.Press(friends.MsgButonClick);
            FriendMsgPanelItem request = Host.Find<FriendMsgPanelItem>();
            Assert.Equal("Alice", request.playerName.text);
            Host.Press(request.onAccept);
            Host.Press(Host.Find<FriendMsgPanel>().HidePanel);
            // The accepted friend's row appears only after a later answer, so it is waited for
            // rather than looked up at once.
            Pump(() => Host.Find<FriendPanelItem>() != null);
            FriendPanelItem alice = Host.Find<FriendPanelItem>();
            Assert.Equal("Alice", alice.txtName.text);
            Host.Press(alice.GiveGold);
            Assert.Equal("赠送成功", Host.Tip());

            // Alice collects the gift once; her list shows Bob online and idle.
            Be("alice");
            // Gold is read before collecting, so the +100 checked below is measured against it.
            int gold = GlobalManager.getUserData().Gold;
            Host.Press(friends.MsgButonClick);
            FriendsMsgGoldItem gift = Host.Find<FriendsMsgGoldItem>();
            Assert.Equal("Bob", gift.playerName.text);
            Host.Press(gift.TakeGold);
            Host.Press(Host.Find<FriendMsgPanel>().HidePanel);
            // Waiting on the name makes sure the list has been rebuilt for alice before its status
            // and the badge are read. The badge text is empty once the gift is taken.
            Pump(() => Host.Find<FriendPanelItem>().txtName.text == "Bob");
            Assert.Equal(new[] { "Bob", friends.GetStatusString(FriendStaus.Idle), "" },
                new[] { Host.Find<FriendPanelItem>().txtName.text, Host.Find<FriendPanelItem>().txtStatus.text, badge.messageCount.text });
            Assert.Equal(gold + 100, GlobalManager.getUserData().Gold);

            // A friend's notify reaches Alice as a tip.
            bob.Send(UserMessage.PlayerInteract, w => { Str(w, "alice"); w.Write((short)PlayerInteractEvent.FriendMessageNotify); });
            Pump(() => Host.Tip() == GameData.getText("904"));
        }
    }

    /// <summary>
    /// The save is carol both when Lobby runs and after the registration loop, so her row is the
    /// one marked as this player's.
    /// </summary>
    [Fact]
    public void RankBoardsListTheServersPlayersAndMarkMine()
    {
        // No server answering: an empty board and the tip.
        GlobalManager.apiPort = 1;
        Lobby("carol", false);
        RankPanel rank = Open<RankPanel>(ui => ui.ShowRankPanel());
        Pump(() => !rank.loadingImage.activeSelf);
        Assert.Equal(GameData.getText("59"), Host.Tip());
        // The server's settings are name and value pairs. The boards below are filled, so from
        // here on requests reach this server even though apiPort was set to 1 above.
        using (new ServerProcess("GAME_TCP_PORT", "0"))
        {
            // Each friend-list call under an id adds that player to the server. The loop ends on
            // carol, which makes the save hers again.
            foreach (string id in new[] { "bob", "alice", "carol" })
            {
                Be(id);
                ApiManager.GetFriendList();
            }
            Host.Press(rank.showLadderRank);
            Pump(() => !rank.loadingImage.activeSelf);
            RankPanelItem[] rows = rank.rankContentPanel.GetComponentsInChildren<RankPanelItem>();
            // Nothing uploads progress, so every value is 0 and the server's order (by device id) stands.
            Assert.Equal(new[] { "1 Alice", "2 Bob", "3 Carol" }, rows.Select(r => r.txtRank.text + " " + r.txtName.text));
            // Only carol's row shows its background, and txtYouRank gives her place: third of
            // alice, bob and carol.
            Assert.Equal(new[] { false, false, true }, rows.Select(r => r.bgImage.gameObject.activeSelf));
            Assert.Equal(new[] { GlobalManager.GetRankTitle(0), "3" }, new[] { rows[0].txtLevel.text, rank.txtYouRank.text });
            Host.Press(rank.showChickenRank);
            Pump(() => !rank.loadingImage.activeSelf);
            // The chicken tab relabels the value column with text 155 and, with no progress
            // uploaded, shows 0.
            Assert.Equal(new[] { GameData.getText("155"), "0" }, new[] { rank.labData.text, rank.rankContentPanel.GetComponentInChildren<RankPanelItem>().txtLevel.text });

            // The server gone again: the next tab is left empty with the tip, not filled with the last board.
            GlobalManager.apiPort = 1;
            Host.Press(rank.showWaveRank);
            Pump(() => !rank.loadingImage.activeSelf);
            Assert.Empty(rank.rankContentPanel.GetComponentsInChildren<RankPanelItem>());
        }
    }

    /// <summary>
    /// Two rank tabs race here. The wave tab's requests are held on a listener the test controls
    /// while the chicken tab loads from the real server, then the wave answers arrive last. Had
    /// those answers been applied, the board would be empty and txtYouRank would read 7. The check
    /// expects the chicken board instead: carol alone, rank 1.
    /// </summary>
    [Fact]
    public void AnAnswerForTheTabLeftComingLastDoesNotReplaceTheShownBoard()
    {
        using (ServerProcess server = new ServerProcess("GAME_TCP_PORT", "0"))
        {
            Lobby("carol", false);
            RankPanel rank = Open<RankPanel>(ui => ui.ShowRankPanel());
            Pump(() => !rank.loadingImage.activeSelf);
            // The wave board's answers come from a slow server that answers after the chicken board is shown.
            TcpListener slow = new TcpListener(IPAddress.Loopback, 0);
            slow.Start();
            GlobalManager.apiPort = ((IPEndPoint)slow.LocalEndpoint).Port;
            Host.Press(rank.showWaveRank);
            // AcceptSocket blocks until the wave tab connects, so its list request is known to be
            // pending before the tab changes.
            Socket list = slow.AcceptSocket();
            // Only requests made from now on go back to the server; the held wave request stays on
            // the slow listener.
            GlobalManager.apiPort = server.ApiPort;
            Host.Press(rank.showChickenRank);
            Pump(() => !rank.loadingImage.activeSelf);
            // Pointing apiPort at the slow listener again sends the wave tab's follow-up request
            // there too, once its list is answered.
            GlobalManager.apiPort = ((IPEndPoint)slow.LocalEndpoint).Port;
            Answer(list, "[]");
            // The second held request is answered with 7, a value txtYouRank must not take.
            Answer(slow.AcceptSocket(), "{\"Result\":true,\"ErrorMsg\":\"\",\"Data\":7}");
            slow.Stop();
            // Twenty frames 10 ms apart give the late answers time to be handled before the board
            // is checked.
            for (int i = 0; i < 20; i++) { Engine.Frame(); Thread.Sleep(10); }
            Assert.Equal(new[] { "1", "Carol" }, new[] { rank.txtYouRank.text }.Concat(rank.rankContentPanel.GetComponentsInChildren<RankPanelItem>().Select(r => r.txtName.text)));
        }
    }

    /// <summary>
    /// GAME_INVITED 2 makes the server report two invited players worth 200 gold, so 100 each. The
    /// later server with GAME_INVITED 1 accordingly shows 100.
    /// </summary>
    [Fact]
    public void InviteCodeIsMadeOnceAndItsGoldClaimedOnce()
    {
        using (new ServerProcess("GAME_TCP_PORT", "0", "GAME_INVITED", "2"))
        {
            Lobby("alice", false);
            InvitePanel invite = Open<InvitePanel>(ui => ui.ShowInvitePanel());
            Pump(() => !invite.loadingPanel.activeSelf);
            // The code comes from the save. Closing and reopening the panel must show the same
            // code, not make another.
            int id = GlobalManager.getUserData().InvitationID;
            Assert.Equal(id.ToString(), invite.txtInviteID.text);
            Host.Press(invite.Close);
            Host.Find<MainUIController>().ShowInvitePanel();
            Pump(() => !invite.loadingPanel.activeSelf);
            Assert.Equal(new[] { id.ToString(), "2", "200", "200" },
                new[] { invite.txtInviteID.text, invite.txtTotalPerson.text, invite.txtTotalGold.text, invite.txtUnclaimedCoinCount.text });

            int gold = GlobalManager.getUserData().Gold;
            // The claim is called directly rather than through Host.Press, so the loading panel
            // can be seen up before the answer is handled.
            invite.ReceiveInvitationCoinButtonClick();
            Assert.True(invite.loadingPanel.activeSelf);
            Pump(() => !invite.loadingPanel.activeSelf);
            Assert.Equal(new[] { string.Format(GameData.getText("82"), 200), "0" }, new[] { Host.Tip(), invite.txtUnclaimedCoinCount.text });
            // A second claim, with nothing left to take, gives text 83 and leaves gold at one 200
            // added.
            Host.Press(invite.ReceiveInvitationCoinButtonClick);
            Assert.Equal(new object[] { GameData.getText("83"), gold + 200 }, new object[] { Host.Tip(), GlobalManager.getUserData().Gold });

            // A friend more joins (a server holding the code again), then the claim fails: no gold, the failure tip.
            using (new ServerProcess("GAME_TCP_PORT", "0", "GAME_INVITED", "1"))
            {
                ApiManager.CreateInvitation(SystemInfo.deviceUniqueIdentifier);
                // The panel is reopened and waited on until it shows 100 unclaimed, one player's
                // worth.
                Host.Find<MainUIController>().ShowInvitePanel();
                Pump(() => invite.txtUnclaimedCoinCount.text == "100");
            }
            // This claim is made after the inner server's using has closed it. Gold stays at the
            // earlier total and text 78 shows.
            Host.Press(invite.ReceiveInvitationCoinButtonClick);
            Pump(() => !invite.loadingPanel.activeSelf);
            Assert.Equal(new object[] { GameData.getText("78"), gold + 200 }, new object[] { Host.Tip(), GlobalManager.getUserData().Gold });
        }
    }

    /// <summary>
    /// Covers both directions of a room invite. Bob invites Alice into his room, she joins and
    /// closes it. Then she opens her own team room and invites him, and her start queues both.
    /// </summary>
    [Fact]
    public void FriendsInviteEachOtherIntoTeamRoomsJoinCloseAndStart()
    {
        using (StartServer())
        using (RawPlayer bob = new RawPlayer())
        {
            bob.Send(UserMessage.UserRegistration, w => Str(w, "bob"));
            Be("alice");
            ApiManager.GetFriendList();
            Be("bob");
            ApiManager.NewFriendRequest("alice");
            Lobby("alice", true);
            // Bob's request, made over HTTP as bob, is answered as alice: the first pending
            // request goes to ProcessFriendRequest with 1. This way the two are friends before any
            // invite.
            ApiManager.ProcessFriendRequest(ApiManager.FriendRequestList().Data[0].ID, 1);

            // Bob's invite: Alice joins his room, sees both players and no start (he is master), then closes it.
            bob.Send(UserMessage.CreateRoom, w => { Str(w, "bob"); Str(w, "Bob"); w.Write((short)3); });
            // The JoinRoom reply to bob's CreateRoom carries a short and then the new room's ID,
            // which the invite below must name.
            BinaryReader made = bob.Read(UserMessage.JoinRoom);
            made.ReadInt16();
            int roomID = made.ReadInt32();
            bob.Send(UserMessage.PlayerInteract, w => { Str(w, "alice"); w.Write((short)PlayerInteractEvent.MatchInvite); Str(w, "Bob"); w.Write(roomID); });
            Pump(() => Host.Find<ConfirmPanel>() != null);
            Assert.Equal(string.Format(GameData.getText("903"), "Bob"), Host.Find<ConfirmPanel>().txtContent.text);
            Host.Press(Host.Find<ConfirmPanel>().OKClick);
            MatchBattlePanel room = Host.Find<MatchBattlePanel>();
            // Joining takes server round trips, so the room is waited on until it exists and
            // counts both players.
            Pump(() => ObteZowork.room != null && room.players.Count == 2);
            // Bob created the room, so he is master and Alice gets no start button.
            Assert.True(ObteZowork.room.ID == roomID && !room.startButton.activeSelf);
            Host.Press(room.CloseButtonClick);
            BinaryReader left = bob.Read(UserMessage.LeaveRoom);
            // After a 0 short, bob's socket is told of the leave with alice's id and then bob's.
            Assert.Equal(new object[] { (short)0, "alice", "bob" }, new object[] { left.ReadInt16(), Str(left), Str(left) });
            Assert.True(ObteZowork.room == null && !room.gameObject.activeSelf);

            // Alice's own team room: Bob, out of his room, is free; her invite brings him in and her start queues both.
            bob.Send(UserMessage.LeaveRoom, w => { });
            Open<MatchBattlePanel>(ui => ui.ShowMatchBattlePanel(ModeCategory.Team));
            string idle = Host.Find<MatchFriendPanel>().GetStatusString(FriendStaus.Idle);
            // Both the new room and the friend row's idle status are needed before inviting. The
            // ?. covers frames where no row exists yet.
            Pump(() => ObteZowork.room != null && Host.Find<MatchFriendPanelItem>()?.txtStatus.text == idle);
            MatchFriendPanelItem friend = Host.Find<MatchFriendPanelItem>();
            Assert.True(friend.inviteButton.gameObject.activeSelf && room.startButton.activeSelf && room.txtRoomTitle.text == "团战模式");
            Host.Press(friend.InviteButtonClick);
            BinaryReader invite = bob.Read(UserMessage.PlayerInteract);
            // The invite bob reads names Alice and the room's ID, the same ID bob sends back in
            // JoinRoom.
            Assert.Equal(new object[] { (short)0, (short)PlayerInteractEvent.MatchInvite, "Alice", ObteZowork.room.ID },
                new object[] { invite.ReadInt16(), invite.ReadInt16(), Str(invite), invite.ReadInt32() });
            bob.Send(UserMessage.JoinRoom, w => { Str(w, "bob"); w.Write(ObteZowork.room.ID); Str(w, "Bob"); });
            Pump(() => room.players.Count == 2);
            // Alice, the room's creator, is listed first.
            Assert.Equal(new[] { "Alice", "Bob" }, room.content.GetComponentsInChildren<CustomRoomUserPanel>().Select(p => p.txtNickName.text));
            Host.Press(room.StartBattle);
            // The start sends TeamQueueUp to bob's socket, and then the scene changes to Team.
            bob.Read(UserMessage.TeamQueueUp);
            Pump(() => SceneManager.activeSceneName == "Team");
            // The room is left before the usings dispose the socket and the server.
            ObteZowork.LeaveRoom();
        }
    }

    /// <summary>
    /// Opening a team room from the lobby creates it with this player as master, shows the start
    /// button and stores Team as the room's mode. Closing it clears ObteZowork.room.
    /// </summary>
    [Fact]
    public void TheLobbyOpensATeamRoomWithThisPlayerAsMaster()
    {
        using (StartServer())
        {
            Lobby("alice", true);
            MatchBattlePanel room = Open<MatchBattlePanel>(ui => ui.ShowMatchBattlePanel(ModeCategory.Team));
            Pump(() => ObteZowork.room != null && room.players.Count == 1);
            Assert.True(ObteZowork.IsMasterClient && room.startButton.activeSelf && room.txtRoomTitle.text == "团战模式");
            Assert.Equal(ModeCategory.Team, ObteZowork.room.GetCustomModeCategory());
            Host.Press(room.CloseButtonClick);
            Assert.Null(ObteZowork.room);
        }
    }

    /// <summary>
    /// Reaches the lobby through Splash and StartGame rather than through Lobby. MainGuided 1 sends
    /// StartGame to Main instead of Training.
    /// </summary>
    [Fact]
    public void APlayerInTheLobbyGetsAFriendsNotifyAndRoomInvite()
    {
        using (StartServer())
        using (RawPlayer alice = new RawPlayer())
        {
            Host.NewPlayer(u => u.MainGuided = 1);
            SceneManager.Load("Splash");
            Pump(() => ObteZowork.Connected);
            Host.Press(Host.Find<SplashUIController>().StartGame);
            Pump(() => SceneManager.activeSceneName == "Main");
            // Messages are addressed to ObteZowork.userID, the id this connection uses, so the raw
            // socket reaches this player.
            alice.Send(UserMessage.PlayerInteract, w => { Str(w, ObteZowork.userID); w.Write((short)PlayerInteractEvent.FriendMessageNotify); });
            Pump(() => Host.Tip() == GameData.getText("904"));
            // The invite names room 1. Only the confirm text with the inviter's name is checked,
            // so no such room needs to exist.
            alice.Send(UserMessage.PlayerInteract, w => { Str(w, ObteZowork.userID); w.Write((short)PlayerInteractEvent.MatchInvite); Str(w, "Alice"); w.Write(1); });
            Pump(() => Host.Find<ConfirmPanel>()?.txtContent.text == string.Format(GameData.getText("903"), "Alice"));
        }
    }

    /// <summary>
    /// The owner switches a melee room to Team after the guest joins. The guest must receive the
    /// room property change, and the start must load the Team scene.
    /// </summary>
    [Fact]
    public void TheOwnersModeChangeLoadsThatModeForOwnerAndGuest()
    {
        using (StartServer())
        using (RawPlayer bob = new RawPlayer())
        {
            Lobby("alice", true);
            MatchBattlePanel room = Open<MatchBattlePanel>(ui => ui.ShowMatchBattlePanel(ModeCategory.Melee));
            Pump(() => ObteZowork.room != null);
            bob.Send(UserMessage.JoinRoom, w => { Str(w, "bob"); w.Write(ObteZowork.room.ID); Str(w, "Bob"); });
            Pump(() => room.players.Count == 2);
            Host.Press(() => room.SetCustomBateleMode(ModeCategory.Team));
            Assert.Equal("团战模式", room.txtRoomTitle.text);
            // Bob's socket may get other OpCustom messages first. Each is checked for a 0 short, a
            // PropertiesChange event and a Room target before its length-prefixed serialized
            // Hashtable is read. Any other message yields an empty table, and the loop reads the
            // next.
            Hashtable props;
            do
            {
                BinaryReader r = bob.Read(UserMessage.OpCustom);
                props = r.ReadInt16() == 0 && r.ReadInt16() == (short)CustomEvent.PropertiesChange && r.ReadInt16() == (short)PropertiesChangedTarget.Room
                    ? (Hashtable)r.ReadBytes(r.ReadInt32()).BytesToObject() : new Hashtable();
            } while (!ModeCategory.Team.Equals(props[RangerRoom.ROOM_CUSTOM_MODE]));
            Host.Press(room.StartBattle);
            Pump(() => SceneManager.activeSceneName == "Team");
            ObteZowork.LeaveRoom();
        }
    }

    // ---- players, panels and the server ----

    /// <summary>The save's player becomes another device id, named after it ("alice" is "Alice").</summary>
    private static void Be(string id)
    {
        // A fresh save has no user data yet, so one is made before the id is set.
        if (GlobalManager.getUserData() == null) GameData.initUserData();
        UserData user = GlobalManager.getUserData();
        user.DeviceID = id;
        // Only the first letter is capitalized, so carol becomes Carol. An empty id would throw at
        // id[0].
        user.Name = char.ToUpper(id[0]) + id.Substring(1);
        // Saved at once, so later calls in this process read the new id.
        GlobalManager.saveUserData(user);
    }

    /// <summary>The Main scene for a fresh save of this player; online, the NetManager of Splash comes along connected.</summary>
    private static void Lobby(string id, bool online)
    {
        // Fresh clears the save first, so Be always starts from new user data.
        Host.Fresh();
        Be(id);
        // Online runs start in Splash because that scene brings up the connection, and it connects
        // under the id set just before.
        SceneManager.Load(online ? "Splash" : "Main");
        Engine.Frame();
        if (!online) return;
        Pump(() => ObteZowork.Connected);
        // Main is loaded only once the connection reports Connected, so the lobby opens online.
        SceneManager.Load("Main");
        Engine.Frame();
    }

    /// <summary>An HTTP answer with the JSON body on a request taken by a test's own listener.</summary>
    private static void Answer(Socket request, string json)
    {
        // The request is read once, up to 4096 bytes, and is not parsed. Whatever arrives on the
        // socket gets this answer.
        request.Receive(new byte[4096]);
        // Connection: close, together with closing the socket, tells the client the body ends
        // there.
        request.Send(System.Text.Encoding.UTF8.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: " + json.Length + "\r\nConnection: close\r\n\r\n" + json));
        request.Close();
    }

    /// <summary>
    /// Presses the panel's show call on the lobby controller, then returns the first component of
    /// type T found. Callers therefore get the panel just opened.
    /// </summary>
    private static T Open<T>(Action<MainUIController> show) where T : Component
    {
        Host.Press(() => show(Host.Find<MainUIController>()));
        return Host.Find<T>();
    }
}
