/// <summary>Matchmaking zone of a QueueUp, sent as an i16 (the server stand-in uses the same numbers).</summary>
public enum Zone
{
    Melee = 0,
    Team = 1,
    Royale = 2,
}
