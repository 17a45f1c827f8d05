/*
 * Saved state of one decorated egg: its id and its list of placed stickers. Newtonsoft writes the
 * private fields marked JsonProperty, and the public properties are ignored, so each value appears
 * once under its field name.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EasterEggData
{
    [JsonProperty]
    private EasterEggID _eggId;

    [JsonProperty]
    private List<EasterEggStickerData> _stickerData;

    [JsonIgnore]
    public EasterEggID EggId
    {
        get { return _eggId; }
        set { _eggId = value; }
    }

    [JsonIgnore]
    public List<EasterEggStickerData> StickerData
    {
        get { return _stickerData; }
        set { _stickerData = value; }
    }
}

[Serializable]
public class EasterEggStickerData
{
    /// <summary>
    /// Each sticker stores its id and a Vector3 position, both written through the private fields.
    /// </summary>
    [JsonProperty]
    private EasterEggStickerID _stickerId;

    [JsonProperty]
    private Vector3 _pos;

    [JsonIgnore]
    public EasterEggStickerID StickerID
    {
        get { return _stickerId; }
        set { _stickerId = value; }
    }

    [JsonIgnore]
    public Vector3 Position
    {
        get { return _pos; }
        set { _pos = value; }
    }
}
