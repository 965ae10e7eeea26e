namespace ObteZo
{
    /// <summary>
    /// Message ids of the TCP protocol, the u16 after a frame's length. stubs/Server compiles this
    /// same file, so client and server share the numbers.
    /// </summary>
    public enum UserMessage : ushort
    {
        UserRegistration = 1,
        CreateRoom = 2,
        JoinRoom = 3,
        LeaveRoom = 4,
        QueueUp = 5,
        LeaveQueue = 6,
        TeamQueueUp = 7,
        RoomToBattle = 8,
        GameStart = 9,
        AllReady = 10,
        SwitchMaster = 11,
        OpCustom = 12,
        Serialize = 13,
        AskFriendListState = 14,
        PlayerInteract = 15,
        NoticeMessage = 16,
    }
}
