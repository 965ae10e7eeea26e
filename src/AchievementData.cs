/// <summary>
/// 成就配置: the stat of Category (AchievementCategory) must reach Condition; the reward is
/// RewardGoldCoins gold.
/// </summary>
public class AchievementData
{
    public int ID;
    public string Title;
    public string Description;
    public int Category;
    public int Condition;
    public int RewardGoldCoins;
}
