namespace ObteZo
{
    /// <summary>Team of a player or unit. Sent as an i16 (the server stand-in uses the same numbers).</summary>
    public enum Camp
    {
        None = 0,
        Red = 1,
        Blue = 2,
    }

    /// <summary>Who receives an RPC or OpCustom event: the other room members, or all of them including the sender.</summary>
    public enum CustomTarget
    {
        Other = 0,
        /// <summary>The spelling the gameplay code uses; the same value as Other.</summary>
        Othter = 0,
        All = 1,
    }

    /// <summary>Sub-message of an OpCustom frame, written as an i16 after the target.</summary>
    public enum CustomEvent
    {
        Instantiate = 0,
        RPC = 1,
        PropertiesChange = 2,
        CampChange = 3,
        Destory = 4,
        GlobalRPC = 5,
    }

    /// <summary>Custom-room flow state kept in GlobalManager.CustomRoomEvent.</summary>
    public enum CustomRoomEvent
    {
        None = 0,
        StartGame = 1,
    }

    /// <summary>Non-zero error code of a failed JoinRoom answer.</summary>
    public enum ErrorCode
    {
        None = 0,
        RoomNotFound = 1,
        RoomFull = 2,
    }

    /// <summary>Online state of a friend, as the server answers AskFriendListState.</summary>
    public enum FriendStaus
    {
        None = 0,
        Offline = 1,
        Idle = 2,
        InMatch = 3,
        InBattle = 4,
    }

    /// <summary>Game mode of a team queue-up (TeamQueueUp).</summary>
    public enum GameModeIndex
    {
        Meleematch = 0,
        Competitive = 1,
    }

    /// <summary>Kind of a PlayerInteract message.</summary>
    public enum PlayerInteractEvent
    {
        MatchInvite = 0,
        SendMessage = 1,
        FriendMessageNotify = 2,
    }

    /// <summary>Whether a PropertiesChange event carries room or player properties.</summary>
    public enum PropertiesChangedTarget
    {
        Room = 0,
        Player = 1,
    }

    /// <summary>Kind of a RangerView: owned by its player (the player's tank), or a scene object that the master takes over.</summary>
    public enum ViewCategory
    {
        Player = 0,
        Scene = 1,
    }

    /// <summary>
    /// Names of the messages NetWorkSend raises with SendMessage on its own GameObject; NetWorkReceive,
    /// on the same object, has a method of each name.
    /// </summary>
    public enum RangerMesageEvent
    {
        OnConnect,
        OnError,
        OnJoinCustomRoom,
        OnJoinMatchCustomRoom,
        OnNewPlayerJoinMatchCustomRoom,
        OnJoinRoomError,
        OnLevelRoom,
        OnMasterSwitch,
        OnPropertiesChange,
        OnPlayerPropertiesChange,
        OnCampChanged,
        OnAskFriendListState,
        OnReceiveMatchInvite,
        OnLeaveQueue,
        OnReceiveFriendMessageNotify,
    }
}
