using BelvoTix;

/// <summary>
/// A tank standing on a ResourcePoint, and when it stepped on (or when its capture clock restarted).
/// </summary>
public class ResourcePointOccupier
{
    public Tank Tank;
    public float EnterTime;
}
