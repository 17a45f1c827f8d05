using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// ScriptableObject holding the sticker configs. The getter returns a fresh copy of the list each
/// call, and the config objects inside are shared, not copied.
/// </summary>
public class EasterStickerConfigHolder : ScriptableObject
{
    public const string LoadPath = "Configs/EasterStickerConfigHolder";

    [SerializeField]
    private List<EasterStickerConfig> _easterStickerConfigs;

    public List<EasterStickerConfig> EasterStickerConfigs
    {
        get
        {
            return _easterStickerConfigs
            .Select(obj => obj)
            .ToList();
        }
    }
}
