using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The game's data: config tables (Resources/Data/&lt;TypeName&gt;.json, a JSON array of rows),
/// texts by id (every file in Resources/Text: an object mapping an id to [Chinese, English]) and
/// saved objects (PlayerPrefs, JSON under the type's name; the UserData save is one of them).
/// </summary>
public static class GameData
{
    /// <summary>Texts of the current language by id; null until the first getText.</summary>
    public static Dictionary<string, string> dicTextData;

    /// <summary>Config tables read so far, by type name (each a List of its rows).</summary>
    public static Dictionary<string, object> dataCache = new Dictionary<string, object>();

    // The language dicTextData was read for.
    private static Language textLanguage;

    // Saved objects by key: the JSON last read or written, and the object made from it.
    private static readonly Dictionary<string, KeyValuePair<string, object>> savedData =
        new Dictionary<string, KeyValuePair<string, object>>();

    private static readonly JsonSerializerSettings tableSettings = new JsonSerializerSettings
    {
        Converters = { new PlainObjectConverter() }
    };

    /// <summary>
    /// The text of an id in GlobalManager.language: the Chinese text for both Chinese languages,
    /// the English one for English. An unknown id gives the id itself.
    /// </summary>
    public static string getText(string id)
    {
        if (dicTextData == null || textLanguage != GlobalManager.language)
        {
            textLanguage = GlobalManager.language;
            int index = textLanguage == Language.English ? 1 : 0;
            Dictionary<string, string> texts = new Dictionary<string, string>();
            foreach (TextAsset asset in Resources.LoadAll<TextAsset>("Text"))
            {
                Dictionary<string, string[]> file = JsonConvert.DeserializeObject<Dictionary<string, string[]>>(asset.text);
                foreach (KeyValuePair<string, string[]> item in file)
                {
                    texts[item.Key] = item.Value[Math.Min(index, item.Value.Length - 1)];
                }
            }
            dicTextData = texts;
        }

        string text;
        if (dicTextData.TryGetValue(id, out text))
        {
            return text;
        }
        Debug.LogWarning("no text for id " + id);
        return id;
    }

    /// <summary>
    /// All rows of table T, in file order. The list is the caller's own; the rows are shared, so
    /// they must not be changed.
    /// </summary>
    public static List<T> getAllData<T>()
    {
        return new List<T>(table<T>());
    }

    /// <summary>
    /// The row of table T whose ID is id, or null (the default) when there is none.
    /// </summary>
    public static T getSingleData<T>(int id)
    {
        FieldInfo field = typeof(T).GetField("ID");
        PropertyInfo property = field == null ? typeof(T).GetProperty("ID") : null;
        foreach (T row in table<T>())
        {
            object value = field != null ? field.GetValue(row) : property.GetValue(row, null);
            if (Convert.ToInt32(value) == id)
            {
                return row;
            }
        }
        return default(T);
    }

    private static List<T> table<T>()
    {
        lock (dataCache)
        {
            string name = typeof(T).Name;
            object cached;
            if (!dataCache.TryGetValue(name, out cached))
            {
                TextAsset asset = Resources.Load<TextAsset>("Data/" + name);
                if (asset == null)
                {
                    Debug.LogWarning("no data table " + name);
                    cached = new List<T>();
                }
                else
                {
                    cached = JsonConvert.DeserializeObject<List<T>>(asset.text, tableSettings) ?? new List<T>();
                }
                dataCache[name] = cached;
            }
            return (List<T>)cached;
        }
    }

    /// <summary>
    /// Saves data in PlayerPrefs as JSON under its type name. loadData&lt;T&gt; then gives this same
    /// object back, so everyone who holds it sees later changes.
    /// </summary>
    public static void saveData<T>(T data)
    {
        lock (savedData)
        {
            string json = JsonConvert.SerializeObject(data);
            PlayerPrefs.SetString(typeof(T).Name, json);
            savedData[typeof(T).Name] = new KeyValuePair<string, object>(json, data);
        }
    }

    /// <summary>
    /// The object saved under T's name, or null when none is saved. The same object comes back on
    /// every call until the save is changed by other means than saveData (another PlayerPrefs file).
    /// </summary>
    public static T loadData<T>() where T : class
    {
        lock (savedData)
        {
            string name = typeof(T).Name;
            string json = PlayerPrefs.GetString(name, string.Empty);
            if (string.IsNullOrEmpty(json))
            {
                savedData.Remove(name);
                return null;
            }

            KeyValuePair<string, object> saved;
            if (!savedData.TryGetValue(name, out saved) || saved.Key != json)
            {
                saved = new KeyValuePair<string, object>(json, JsonConvert.DeserializeObject<T>(json));
                savedData[name] = saved;
            }
            return (T)saved.Value;
        }
    }

    /// <summary>
    /// Makes sure a user is saved: the saved one brought up to date, or a new player.
    /// </summary>
    public static void initUserData()
    {
        initUserData(GlobalManager.getUserData() ?? new UserData());
    }

    /// <summary>
    /// Makes user the saved user (e.g. the one a WeChat login gives), after filling in what it
    /// lacks: empty lists, a hero for every tank of the TankData table, and the first tank unlocked
    /// and taken into battle when no tank is.
    /// </summary>
    public static void initUserData(UserData user)
    {
        if (user.Heros == null) user.Heros = new List<UserHeroData>();
        if (user.Colors == null) user.Colors = new List<int>();
        if (user.Decorations == null) user.Decorations = new List<int>();
        if (user.RunesAvaiable == null) user.RunesAvaiable = new List<UserRuneCount>();
        if (user.BoughtNotRepeatChargePoint == null) user.BoughtNotRepeatChargePoint = new List<int>();
        if (user.CompletedAchievements == null) user.CompletedAchievements = new List<int>();
        if (user.RewardedAchievements == null) user.RewardedAchievements = new List<int>();

        foreach (TankData tank in table<TankData>())
        {
            if (!user.Heros.Any(h => h.ID == tank.ID))
            {
                user.Heros.Add(new UserHeroData { ID = tank.ID });
            }
        }
        foreach (UserHeroData hero in user.Heros)
        {
            if (hero.SkillLevels == null) hero.SkillLevels = new List<TankSkillLevel>();
            if (hero.CurrentDecorations == null) hero.CurrentDecorations = new List<int>();
        }

        if (user.Heros.Count > 0 && !user.Heros.Any(h => h.IsUnLocked && h.IsBattle))
        {
            UserHeroData first = user.Heros.FirstOrDefault(h => h.IsUnLocked) ?? user.Heros[0];
            first.IsUnLocked = true;
            first.IsBattle = true;
            first.Level = Math.Max(first.Level, 1);
        }

        saveData(user);
    }

    /// <summary>
    /// Forgets the saved user (log out): GlobalManager.getUserData gives null until the next login.
    /// </summary>
    public static void resetUserData()
    {
        lock (savedData)
        {
            PlayerPrefs.DeleteKey(typeof(UserData).Name);
            savedData.Remove(typeof(UserData).Name);
        }
    }

    /// <summary>
    /// Reads JSON values of object-typed members as plain values: whole numbers as int (the code
    /// casts such members with (int)), other numbers as double, objects and arrays as JSON trees.
    /// </summary>
    private class PlainObjectConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(object);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            switch (reader.TokenType)
            {
                case JsonToken.Integer:
                    long number = Convert.ToInt64(reader.Value);
                    return number >= int.MinValue && number <= int.MaxValue ? (object)(int)number : number;
                case JsonToken.StartObject:
                case JsonToken.StartArray:
                    return JToken.Load(reader);
                default:
                    return reader.Value;
            }
        }

        public override bool CanWrite
        {
            get { return false; }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
