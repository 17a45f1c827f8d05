using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Shopping.Categories;
using UnityEngine;

/// <summary>
/// Player progress and choices kept in PlayerPrefs; every read and write goes to PlayerPrefs.
/// </summary>
public static class GameSettings
{
    private const string CharacterKey = "GameSettings.Character";
    private const string StartShelfCategoryKey = "GameSettings.StartShelfCategory";
    private const string CompleteGameplayCyclesKey = "GameSettings.CompleteGameplayCycles";
    private const string CompleteShoppingCyclesKey = "GameSettings.CompleteShoppingCycles";
    private const string LastPushShowShoppingCycleKey = "GameSettings.LastPushShowShoppingCycle";
    private const string LastVoteShowShoppingCycleKey = "GameSettings.LastVoteShowShoppingCycle";
    private const string SavedEggsConfigKey = "GameSettings.SavedEggsConfig";
    private const string ChooseEggIdKey = "GameSettings.ChooseEggId";
    private const string LastEggShowTimeKey = "GameSettings.LastEggShowTime";

    /// <summary>
    /// A new egg is offered at most once a day: a day after the last decorated egg was saved.
    /// </summary>
    private static readonly TimeSpan NewEggDelay = TimeSpan.FromDays(1);

    private static readonly JsonSerializerSettings EggsJsonSettings = new JsonSerializerSettings
    {
        Converters = new List<JsonConverter> { new Vector3Converter() }
    };

    public static CharacterID Character
    {
        get { return (CharacterID)PlayerPrefs.GetInt(CharacterKey, (int)CharacterID.None); }
        set { PlayerPrefs.SetInt(CharacterKey, (int)value); }
    }

    public static CategoryIDs StartShelfCategory
    {
        get { return (CategoryIDs)PlayerPrefs.GetInt(StartShelfCategoryKey, (int)CategoryIDs.None); }
        set { PlayerPrefs.SetInt(StartShelfCategoryKey, (int)value); }
    }

    public static int CompleteGameplayCycles
    {
        get { return PlayerPrefs.GetInt(CompleteGameplayCyclesKey, 0); }
        set { PlayerPrefs.SetInt(CompleteGameplayCyclesKey, value); }
    }

    public static int CompleteShoppingCycles
    {
        get { return PlayerPrefs.GetInt(CompleteShoppingCyclesKey, 0); }
        set { PlayerPrefs.SetInt(CompleteShoppingCyclesKey, value); }
    }

    public static int LastPushShowShoppingCycle
    {
        get { return PlayerPrefs.GetInt(LastPushShowShoppingCycleKey, 0); }
        set { PlayerPrefs.SetInt(LastPushShowShoppingCycleKey, value); }
    }

    public static int LastVoteShowShoppingCycle
    {
        get { return PlayerPrefs.GetInt(LastVoteShowShoppingCycleKey, 0); }
        set { PlayerPrefs.SetInt(LastVoteShowShoppingCycleKey, value); }
    }

    /// <summary>
    /// A new list read from the saved JSON on every get (empty, never null); a change is stored
    /// only by assigning the list back.
    /// </summary>
    public static List<EasterEggData> SavedEggsConfig
    {
        get
        {
            string json = PlayerPrefs.GetString(SavedEggsConfigKey, string.Empty);
            if (string.IsNullOrEmpty(json)) return new List<EasterEggData>();
            return JsonConvert.DeserializeObject<List<EasterEggData>>(json, EggsJsonSettings) ?? new List<EasterEggData>();
        }
        set { PlayerPrefs.SetString(SavedEggsConfigKey, JsonConvert.SerializeObject(value ?? new List<EasterEggData>(), EggsJsonSettings)); }
    }

    public static EasterEggID ChooseEggId
    {
        get { return (EasterEggID)PlayerPrefs.GetInt(ChooseEggIdKey, (int)EasterEggID.None); }
        set { PlayerPrefs.SetInt(ChooseEggIdKey, (int)value); }
    }

    /// <summary>
    /// Stored as UTC ticks.
    /// </summary>
    public static DateTime LastEggShowTime
    {
        set { PlayerPrefs.SetString(LastEggShowTimeKey, value.ToUniversalTime().Ticks.ToString(CultureInfo.InvariantCulture)); }
    }

    /// <summary>
    /// True when no egg was saved yet, or the last one was saved at least a day ago.
    /// </summary>
    public static bool CanShowNewEgg
    {
        get
        {
            long ticks;
            if (!long.TryParse(PlayerPrefs.GetString(LastEggShowTimeKey, string.Empty), NumberStyles.Integer, CultureInfo.InvariantCulture, out ticks)) return true;
            return DateTime.UtcNow - new DateTime(ticks, DateTimeKind.Utc) >= NewEggDelay;
        }
    }

    /// <summary>
    /// Sticker positions are written as [x, y, z].
    /// </summary>
    private class Vector3Converter : JsonConverter<Vector3>
    {
        public override void WriteJson(JsonWriter writer, Vector3 value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, new[] { value.x, value.y, value.z });
        }

        public override Vector3 ReadJson(JsonReader reader, Type objectType, Vector3 existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            float[] xyz = serializer.Deserialize<float[]>(reader);
            return new Vector3(xyz[0], xyz[1], xyz[2]);
        }
    }
}
