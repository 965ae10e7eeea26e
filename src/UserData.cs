using System.Collections.Generic;

/// <summary>
/// The player's save, kept as JSON in PlayerPrefs (GameData.saveData, GlobalManager.saveUserData).
/// The field values are what a new player starts with; GameData.initUserData adds one hero per
/// tank of the TankData table. Switches are stored as ints, 1 on and 0 off.
/// </summary>
public class UserData
{
    // Identity
    public string Name = string.Empty;
    public string DeviceID = string.Empty;
    /// <summary>Token of the WeChat login, sent as the bearer token of API calls.</summary>
    public string Token = string.Empty;
    public string WxNickName = string.Empty;
    public bool IsGuest;
    public bool IsInited;

    // Currencies
    public int Gold = 500;
    public int CurrencyGem = 20;
    /// <summary>Shards, spent on skill upgrades and rune crafting (GlobalManager.AddShareCount).</summary>
    public int ShardCount;

    // Player level and ladder
    public int Level = 1;
    /// <summary>Experience gathered towards the next Level (GlobalManager.AddLevelExperience).</summary>
    public int Experience;
    /// <summary>Ladder stars; the ladder tier is GlobalManager.GetRankTitle(Rank).</summary>
    public int Rank;
    public int IsVip;

    // Owned things
    public List<UserHeroData> Heros = new List<UserHeroData>();
    public List<int> Colors = new List<int>();
    public List<int> Decorations = new List<int>();
    public List<UserRuneCount> RunesAvaiable = new List<UserRuneCount>();
    /// <summary>The rune page taken into battle (its runes: RunePanelController.GetEquippedRunes).</summary>
    public int SelectRunePage;
    /// <summary>Rune ids equipped on each page, one per slot (0: empty), by page index.</summary>
    public List<List<int>> RunePages = new List<List<int>>();
    public List<int> BoughtNotRepeatChargePoint = new List<int>();

    // Achievements and the counters they test
    public List<int> CompletedAchievements = new List<int>();
    public List<int> RewardedAchievements = new List<int>();
    public int TotalPlayCount;
    public int TotalSuccessCount;
    public int TotalFailureCount;
    public int TotalKillCount;
    public int TotalMVPCount;
    /// <summary>Royale matches won.</summary>
    public int ChickenCount;
    /// <summary>Royale results after which a reward ad was offered.</summary>
    public int AdShowCount;

    // Daily sign-in ("yyyyMMdd" of the last sign-in) and invitation
    public string CheckinTime = string.Empty;
    public int ContinuousSigninCount;
    public int InvitationID;

    // Defense mode: best wave cleared and runs played
    public int Wave;
    public int DefensePlayCount;

    // Settings (1 on, 0 off); Language is the int value of the Language enum
    public int IsMusic = 1;
    public int IsSound = 1;
    public int IsShowFlag = 1;
    public int Language = (int)global::Language.ChineseSimplified;

    // Guides: IsTraining is 1 once the training has been played
    public int IsTraining;
    public int MainGuided;
    public int InformationHints;
    public int UpdateHints;
}
