/// <summary>
/// Game mode of the next or current battle, kept in GlobalManager.modeCategory. The Loading scene
/// picks the battle scene by it; None is the lobby.
/// </summary>
public enum ModeCategory
{
    None,
    Training,
    /// <summary>Offline melee against computer tanks, entered from the lobby.</summary>
    OffLine,
    Melee,
    Team,
    Royale,
    Defense,
    /// <summary>A custom room; the room's ROOM_CUSTOM_MODE property holds the mode it plays.</summary>
    Custom,
    /// <summary>A team-up room whose mode is GlobalManager.MatchBattleModeCategory.</summary>
    MatchCustom
}
