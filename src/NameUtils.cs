using UnityEngine;

/// <summary>
/// Random nicknames: for players (the name suggestion on Splash) and for computer tanks. "China"
/// gives Chinese names, any other country English ones.
/// </summary>
public static class NameUtils
{
    private static readonly string[] chineseAdjectives = { "勇敢的", "无敌", "沉默的", "疾风", "暴躁的", "钢铁", "孤独的", "闪电", "快乐的", "神秘" };
    private static readonly string[] chineseNouns = { "坦克兵", "炮手", "指挥官", "装甲车", "老虎", "猎豹", "战神", "小兵", "骑士", "少校" };
    private static readonly string[] englishAdjectives = { "Brave", "Silent", "Iron", "Swift", "Lucky", "Mad", "Red", "Steel", "Wild", "Dark" };
    private static readonly string[] englishNouns = { "Tanker", "Gunner", "Commander", "Tiger", "Panther", "Knight", "Major", "Ranger", "Hunter", "Wolf" };

    /// <summary>Computer tanks are named like soldiers with a number, e.g. "炮手073".</summary>
    private static readonly string[] chineseComputerNames = { "炮手", "列兵", "上士", "中尉", "机枪手", "侦察兵" };
    private static readonly string[] englishComputerNames = { "Gunner", "Private", "Sergeant", "Lieutenant", "Scout", "Driver" };

    public static string getRandomName(string country)
    {
        bool china = country == "China";
        return Pick(china ? chineseAdjectives : englishAdjectives) + Pick(china ? chineseNouns : englishNouns);
    }

    public static string getRandomComputerName(string country)
    {
        string name = Pick(country == "China" ? chineseComputerNames : englishComputerNames);
        return name + Random.Range(0, 1000).ToString("000");
    }

    private static string Pick(string[] words)
    {
        return words[Random.Range(0, words.Length)];
    }
}
