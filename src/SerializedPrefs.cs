using UnityEngine;

/// <summary>
/// A float kept in PlayerPrefs under a fixed key; every read and write goes to PlayerPrefs.
/// Not serialized by the engine, so a field of this type stays null until code creates it.
/// </summary>
public class SerializedPrefsFloat
{
    private readonly string _key;
    private readonly float _defaultValue;

    public SerializedPrefsFloat(string key) : this(key, 0f) { }

    public SerializedPrefsFloat(string key, float defaultValue)
    {
        _key = key;
        _defaultValue = defaultValue;
    }

    public float Value
    {
        get { return PlayerPrefs.GetFloat(_key, _defaultValue); }
        set { PlayerPrefs.SetFloat(_key, value); }
    }
}

/// <summary>
/// A bool kept in PlayerPrefs as an int (1 = true).
/// </summary>
public class SerializedPrefsBool
{
    private readonly string _key;
    private readonly bool _defaultValue;

    public SerializedPrefsBool(string key, bool defaultValue)
    {
        _key = key;
        _defaultValue = defaultValue;
    }

    public bool Value
    {
        get { return PlayerPrefs.GetInt(_key, _defaultValue ? 1 : 0) != 0; }
        set { PlayerPrefs.SetInt(_key, value ? 1 : 0); }
    }
}

/// <summary>
/// A string kept in PlayerPrefs under a fixed key.
/// </summary>
public class SerializedPrefsString
{
    private readonly string _key;
    private readonly string _defaultValue;

    public SerializedPrefsString(string key, string defaultValue)
    {
        _key = key;
        _defaultValue = defaultValue;
    }

    public string Value
    {
        get { return PlayerPrefs.GetString(_key, _defaultValue); }
        set { PlayerPrefs.SetString(_key, value); }
    }
}
