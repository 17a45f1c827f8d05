using System;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Reads JSON text assets from Resources with Newtonsoft.Json.
/// </summary>
public static class FileManager
{
    private const string ConfigsFolder = "Configs/";

    /// <summary>
    /// Null when the resource is missing or cannot be read.
    /// </summary>
    public static T LoadFromResources<T>(string path)
    {
        TextAsset textAsset = Resources.Load<TextAsset>(path);
        if (textAsset == null) return default(T);

        try
        {
            return JsonConvert.DeserializeObject<T>(textAsset.text);
        }
        catch (Exception exception)
        {
            Debug.LogWarningFormat("Resource {0} can't be read: {1}", path, exception.Message);
            return default(T);
        }
    }

    /// <summary>
    /// A config is read from the Configs folder of Resources, e.g. "PopupsConfig" from
    /// "Configs/PopupsConfig".
    /// </summary>
    public static T LoadConfigFromResources<T>(string configName, bool logIfMissing = false)
    {
        T config = LoadFromResources<T>(ConfigsFolder + configName);
        if (config == null && logIfMissing) Debug.LogWarningFormat("Config {0} not found in Resources/{1}", configName, ConfigsFolder);
        return config;
    }
}
