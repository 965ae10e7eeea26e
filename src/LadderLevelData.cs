/// <summary>
/// One ladder tier (Data/LadderLevelData.json, rows in ascending Rank order). A player whose star
/// total (UserData.Rank) is at least Rank and below the next row's Rank is in this tier, shows its
/// Title and the icon rank_0{ID}, and one star for each point above Rank.
/// </summary>
public class LadderLevelData
{
    public int ID;
    public int Rank;
    public string Title;
}
