using System;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;

/// <summary>
/// Session state shared by all scenes (mode, scene flow, server settings, language, WeChat flags)
/// and the player's save. getUserData gives one shared UserData object: code that changes it and
/// then calls an Add* method (which changes and saves that same object) may save it again itself.
/// </summary>
public static class GlobalManager
{
    /// <summary>Version of this build, compared with the server's by SplashUIController.</summary>
    public static string version = "1.0.0";

    /// <summary>Server address (HTTP API and lobby); this machine unless GAME_SERVER_IP is set.</summary>
    public static string serverIP = Setting("GAME_SERVER_IP", "127.0.0.1");

    /// <summary>Port of the HTTP API on serverIP; 30080 unless GAME_API_PORT is set.</summary>
    public static int apiPort = int.Parse(Setting("GAME_API_PORT", "30080"));

    /// <summary>Server date ("yyyyMMdd") from the version check; null until it answers.</summary>
    public static string serverDateStr;

    /// <summary>Set once the version check found this build up to date.</summary>
    public static bool isVerGameVersion;

    public static Language language = LanguageUtils.GetSystemLanguage();

    public static ModeCategory modeCategory = ModeCategory.None;

    /// <summary>The battle scene the Loading scene leads to.</summary>
    public static string loadingSceneName = string.Empty;

    /// <summary>The mode a team-up room (ModeCategory.MatchCustom) plays.</summary>
    public static ModeCategory MatchBattleModeCategory = ModeCategory.Melee;

    /// <summary>Custom-room state; None outside a custom room.</summary>
    public static ObteZo.CustomRoomEvent CustomRoomEvent = ObteZo.CustomRoomEvent.None;

    /// <summary>Names of CustomRoomEvent values.</summary>
    public static class RoomEvent
    {
        /// <summary>Not in a custom room.</summary>
        public const ObteZo.CustomRoomEvent Default = ObteZo.CustomRoomEvent.None;
    }

    /// <summary>Set by RGSdkManager from the WeChat SDK.</summary>
    public static bool isWechatInstalled;

    /// <summary>Set before loading Splash to bind a guest account to WeChat instead of logging in.</summary>
    public static bool isBindingWechat;

    /// <summary>PlayerPrefs key of the player's flag (a sprite name under Graphics/Flags).</summary>
    public const string playerImagePrefKey = "PlayerImage";

    /// <summary>PlayerPrefs key of the player's network name.</summary>
    public const string playerNamePrefKey = "PlayerName";

    // Experience needed for each player level is this times the level.
    private const int LEVEL_EXPERIENCE = 100;

    private static string Setting(string name, string fallback)
    {
        string value = Environment.GetEnvironmentVariable(name);
        return string.IsNullOrEmpty(value) ? fallback : value;
    }

    /// <summary>The saved user, the same object on every call; null before the first login.</summary>
    public static UserData getUserData()
    {
        return GameData.loadData<UserData>();
    }

    public static void saveUserData(UserData data)
    {
        GameData.saveData(data);
    }

    public static void loadScene(string name)
    {
        SceneManager.LoadScene(name);
    }

    public static void AddGold(int count)
    {
        Change(u => u.Gold += count);
    }

    public static void AddCurrencyGem(int count)
    {
        Change(u => u.CurrencyGem += count);
    }

    /// <summary>Adds shards (negative to spend them).</summary>
    public static void AddShareCount(int count)
    {
        Change(u => u.ShardCount += count);
    }

    public static void AddKillCount(int count)
    {
        Change(u => u.TotalKillCount += count);
    }

    /// <summary>Adds ladder stars (-1, 0 or +1 after a match); the ladder never goes below 0.</summary>
    public static void AddStar(int star)
    {
        Change(u => u.Rank = Math.Max(0, u.Rank + star));
    }

    public static void AddMvpCount()
    {
        Change(u => u.TotalMVPCount++);
    }

    public static void AddChickenCount(int count)
    {
        Change(u => u.ChickenCount += count);
    }

    public static void AddAdShowCount()
    {
        Change(u => u.AdShowCount++);
    }

    /// <summary>Counts a finished match as won or lost.</summary>
    public static void AddTotalPlay(bool success)
    {
        Change(u =>
        {
            u.TotalPlayCount++;
            if (success)
            {
                u.TotalSuccessCount++;
            }
            else
            {
                u.TotalFailureCount++;
            }
        });
    }

    /// <summary>
    /// Adds player experience; each LEVEL_EXPERIENCE * Level of it raises the player one level.
    /// </summary>
    public static void AddLevelExperience(int exp)
    {
        Change(u =>
        {
            u.Experience += exp;
            while (u.Experience >= LEVEL_EXPERIENCE * u.Level)
            {
                u.Experience -= LEVEL_EXPERIENCE * u.Level;
                u.Level++;
            }
        });
    }

    /// <summary>
    /// Records a finished Defense run (its best wave is saved by DefenseController): it counts as
    /// a match played.
    /// </summary>
    public static void recordData()
    {
        Change(u => u.TotalPlayCount++);
    }

    /// <summary>
    /// Grants a reward item by its kind: gold, gems, shards, or a tank (Remarks holds the tank ID).
    /// </summary>
    public static void AddThing(SuppliesItemData thing)
    {
        switch (thing.ThingCategory)
        {
            case ThingCategory.Gold:
                AddGold(thing.ThingCount);
                break;
            case ThingCategory.Gem:
                AddCurrencyGem(thing.ThingCount);
                break;
            case ThingCategory.Shard:
                AddShareCount(thing.ThingCount);
                break;
            case ThingCategory.Tank:
                int tankID = Convert.ToInt32(thing.Remarks);
                Change(u =>
                {
                    UserHeroData hero = u.Heros.FirstOrDefault(h => h.ID == tankID);
                    if (hero != null && !hero.IsUnLocked)
                    {
                        hero.IsUnLocked = true;
                        hero.Level = Math.Max(hero.Level, 1);
                    }
                });
                break;
        }
    }

    /// <summary>
    /// The ladder tier title of a number of stars: the LadderLevelData row with the highest Rank
    /// not above it.
    /// </summary>
    public static string GetRankTitle(int rank)
    {
        LadderLevelData tier = GameData.getAllData<LadderLevelData>()
            .Where(l => l.Rank <= rank).OrderBy(l => l.Rank).LastOrDefault();
        return tier == null ? string.Empty : tier.Title;
    }

    /// <summary>
    /// A copy of a tank's data with the stats of the runes equipped on the selected rune page
    /// added: flat for Life, Power and Armor, a fraction of the tank's own value for MoveSpeed and
    /// ShootSpeed. The table row itself stays unchanged.
    /// </summary>
    public static TankData ApplyRuneBuff(TankData data)
    {
        TankData copy = JsonConvert.DeserializeObject<TankData>(JsonConvert.SerializeObject(data));
        UserData user = getUserData();
        if (user == null)
        {
            return copy;
        }

        foreach (int runeID in RunePanelController.GetEquippedRunes(user.SelectRunePage, 0))
        {
            RuneData rune = runeID > 0 ? GameData.getSingleData<RuneData>(runeID) : null;
            if (rune == null || rune.AdditionalAttributes == null)
            {
                continue;
            }
            foreach (DecorationAdditionalAttribute attribute in rune.AdditionalAttributes)
            {
                switch ((AdditionalAttributeCategory)attribute.AttributeCategory)
                {
                    case AdditionalAttributeCategory.Life:
                        copy.Life += (int)attribute.AttributeValue;
                        break;
                    case AdditionalAttributeCategory.Power:
                        copy.Power += (int)attribute.AttributeValue;
                        break;
                    case AdditionalAttributeCategory.Armor:
                        copy.Armor += (int)attribute.AttributeValue;
                        break;
                    case AdditionalAttributeCategory.MoveSpeed:
                        copy.MoveSpeed += (int)(data.MoveSpeed * attribute.AttributeValue);
                        break;
                    case AdditionalAttributeCategory.ShootSpeed:
                        copy.ShootSpeed += (int)(data.ShootSpeed * attribute.AttributeValue);
                        break;
                }
            }
        }
        return copy;
    }

    // Changes the shared user and saves it; nothing happens before the first login.
    private static void Change(Action<UserData> change)
    {
        UserData user = getUserData();
        if (user == null)
        {
            return;
        }
        change(user);
        saveUserData(user);
    }
}
