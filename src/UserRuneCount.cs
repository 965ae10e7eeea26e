/// <summary>
/// How many of one rune the player owns.
/// </summary>
public class UserRuneCount
{
    /// <summary>The RuneData ID.</summary>
    public int RuneID;
    public int Count;
}
