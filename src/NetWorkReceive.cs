using UnityEngine;
using BelvoTix;
using ObteZo;

/// <summary>
/// Sits on the "NetManager" object next to NetWorkSend and receives the RangerMesageEvent messages that
/// NetWorkSend raises there with SendMessage, handing each to the panels and controllers of the scene
/// that show it. It also runs the connections (ServerProxyManager) once a frame, so that every network
/// message is handled on the main thread.
/// </summary>
public class NetWorkReceive : MonoBehaviour
{
    /// <summary>Size of the room made for playing with friends (ModeCategory.MatchCustom).</summary>
    const short MATCH_ROOM_SIZE = 3;

    private NetWorkSend netWorkSend;

    void Awake()
    {
        netWorkSend = GetComponent<NetWorkSend>();
    }

    void Update()
    {
        ServerProxyManager.UpdateAll(Time.deltaTime);
    }

    void OnDestroy()
    {
        ServerProxyManager.CloseAll();
    }

    #region connection

    /// <summary>
    /// Connected (or Connect called while connected): a player with a save says who it is (a new
    /// player does so at login, SplashUIController.StartGame); the Loading screen of a matchmaking
    /// mode queues up; an open team-up panel with no room yet makes the room.
    /// </summary>
    void OnConnect()
    {
        if (GlobalManager.getUserData() != null)
        {
            netWorkSend.SendUserRegistration();
        }
        if (FindObjectOfType<LoadingController>() != null)
        {
            UserData user = GlobalManager.getUserData();
            short rank = (short)(user != null ? user.Rank : 0);
            switch (GlobalManager.modeCategory)
            {
                case ModeCategory.Melee:
                    netWorkSend.SendQueueMelee(rank);
                    break;
                case ModeCategory.Team:
                    netWorkSend.SendQueueTeam(rank);
                    break;
                case ModeCategory.Royale:
                    netWorkSend.SendQueueRoyale(rank);
                    break;
            }
        }
        else if (GlobalManager.modeCategory == ModeCategory.MatchCustom && ObteZowork.room == null && FindObjectOfType<MatchBattlePanel>() != null)
        {
            netWorkSend.SendCreateRoom(MATCH_ROOM_SIZE);
        }
    }

    /// <summary>The connection failed: a Loading screen that waits for a match plays offline instead.</summary>
    void OnError()
    {
        LoadingController loading = FindObjectOfType<LoadingController>();
        if (loading != null)
        {
            loading.ConnectErrorSwitchOffLine();
        }
    }

    /// <summary>The queue was left (LoadingController's cancel): back to the lobby.</summary>
    void OnLeaveQueue()
    {
        if (FindObjectOfType<LoadingController>() != null)
        {
            GlobalManager.loadScene("Main");
        }
    }

    #endregion

    #region rooms

    void OnJoinCustomRoom()
    {
        ShowRoom();
    }

    void OnJoinMatchCustomRoom()
    {
        ShowRoom();
    }

    /// <summary>This player is in a room: the room panel lists its players; the master sets the room's mode.</summary>
    private void ShowRoom()
    {
        MatchBattlePanel panel = FindInScene<MatchBattlePanel>();
        if (panel == null || ObteZowork.room == null)
        {
            return;
        }
        panel.gameObject.SetActive(true);
        panel.Refresh();
        foreach (RangerPlayer player in ObteZowork.room.playerList)
        {
            panel.SetPlayer(player);
        }
        panel.loadingPanel.SetActive(false);
        panel.startButton.SetActive(ObteZowork.IsMasterClient);
        if (ObteZowork.IsMasterClient && GlobalManager.modeCategory == ModeCategory.MatchCustom)
        {
            panel.SetCustomBateleMode(GlobalManager.MatchBattleModeCategory);
        }
    }

    void OnNewPlayerJoinMatchCustomRoom(string userID)
    {
        MatchBattlePanel panel = FindObjectOfType<MatchBattlePanel>();
        if (panel != null)
        {
            panel.SetPlayer(RangerHandle.GetPlayer(userID));
            panel.loadingPanel.SetActive(false);
        }
    }

    void OnJoinRoomError(ErrorCode errorCode)
    {
        TipsUtils.ShowTips(GameData.getText(errorCode == ErrorCode.RoomFull ? "902" : "901"));
        MatchBattlePanel panel = FindObjectOfType<MatchBattlePanel>();
        if (panel != null && ObteZowork.room == null)
        {
            panel.gameObject.SetActive(false);
        }
    }

    void OnLevelRoom(string userID)
    {
        MatchBattlePanel panel = FindObjectOfType<MatchBattlePanel>();
        if (panel != null)
        {
            panel.RemoveUserPanel(userID);
            panel.startButton.SetActive(ObteZowork.IsMasterClient);
        }
    }

    /// <summary>
    /// The master changed. If it is now this client: the room panel lets it start, and in battle it
    /// takes over the computer enemies (their names and camps go out again) and the timed spawns.
    /// </summary>
    void OnMasterSwitch()
    {
        if (!ObteZowork.IsMasterClient)
        {
            return;
        }
        MatchBattlePanel panel = FindObjectOfType<MatchBattlePanel>();
        if (panel != null)
        {
            panel.startButton.SetActive(true);
        }
        ControllerBase controller = FindObjectOfType<ControllerBase>();
        if (controller != null && RangerHandle.isInBattleScene)
        {
            controller.enemys.Clear();
            controller.AddAllEnemysToStore();
            controller.ChangeMasterEnemyHandle();
            controller.SwitchMasterSpawHandle();
        }
    }

    /// <summary>Room properties changed: an invited player learns the team-up room's mode from ROOM_CUSTOM_MODE.</summary>
    void OnPropertiesChange(PropertiesChangedTarget target)
    {
        RangerRoom room = ObteZowork.room;
        if (target != PropertiesChangedTarget.Room || room == null || room.CustomProperties[RangerRoom.ROOM_CUSTOM_MODE] == null)
        {
            return;
        }
        if (GlobalManager.modeCategory == ModeCategory.MatchCustom)
        {
            GlobalManager.MatchBattleModeCategory = room.GetCustomModeCategory();
            MatchBattlePanel panel = FindObjectOfType<MatchBattlePanel>();
            if (panel != null)
            {
                panel.SetRoomTitle();
            }
        }
    }

    void OnPlayerPropertiesChange(string userID)
    {
        MatchBattlePanel panel = FindObjectOfType<MatchBattlePanel>();
        if (panel != null)
        {
            panel.SetPlayerImage(RangerHandle.GetPlayer(userID));
        }
    }

    /// <summary>A player's camp changed: its tank, if spawned, takes the new camp.</summary>
    void OnCampChanged(string userID)
    {
        RangerPlayer player = RangerHandle.GetPlayer(userID);
        if (player != null && player.playerObject != null)
        {
            Unit unit = player.playerObject.GetComponent<Unit>();
            if (unit != null)
            {
                unit.Camp = player.Camp;
            }
        }
    }

    #endregion

    #region friends

    void OnAskFriendListState()
    {
        ShowFriendLists();
    }

    /// <summary>Shows ObteZowork.FriendList with its states on the open friend panels.</summary>
    public static void ShowFriendLists()
    {
        FriendPanel friendPanel = FindObjectOfType<FriendPanel>();
        if (friendPanel != null)
        {
            friendPanel.ShowFriendList();
        }
        MatchFriendPanel matchFriendPanel = FindObjectOfType<MatchFriendPanel>();
        if (matchFriendPanel != null)
        {
            matchFriendPanel.ShowFriendList();
        }
    }

    /// <summary>A friend invites this player into a team-up room (param: sender name, room id); in the lobby, ask and join.</summary>
    void OnReceiveMatchInvite(object[] param)
    {
        string playerName = (string)param[0];
        int roomID = (int)param[1];
        MatchBattlePanel panel = FindInScene<MatchBattlePanel>();
        if (panel == null)
        {
            return;
        }
        TipsUtils.ShowConifrmPanel(string.Format(GameData.getText("903"), playerName), () =>
        {
            if (ObteZowork.room != null)
            {
                ObteZowork.LeaveRoom();
            }
            ObteZowork.OffLine = false;
            GlobalManager.modeCategory = ModeCategory.MatchCustom;
            netWorkSend.SendJoinRoom(roomID);
            panel.gameObject.SetActive(true);
            panel.Refresh();
        }, () => { }, true);
    }

    void OnReceiveFriendMessageNotify()
    {
        TipsUtils.ShowTips(GameData.getText("904"));
    }

    #endregion

    /// <summary>The scene's component of a type, active or not (panels wait inactive until shown).</summary>
    private static T FindInScene<T>() where T : Component
    {
        foreach (Transform t in FindObjectsOfType<Transform>())
        {
            if (t.parent == null)
            {
                T[] found = t.GetComponentsInChildren<T>(true);
                if (found.Length > 0)
                {
                    return found[0];
                }
            }
        }
        return null;
    }
}
