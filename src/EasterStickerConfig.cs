/*
 * Inspector data pairing a sticker id with its sticker prefab. Unlike the egg config, both values
 * can also be set from code.
 */
using System;
using UnityEngine;

[Serializable]
public class EasterStickerConfig
{
    [SerializeField]
    private EasterEggStickerID _stickerId;
    [SerializeField]
    private CustomEggSticker _stickerPrefab;

    public EasterEggStickerID StickerId
    {
        get
        {
            return _stickerId;
        }
        set
        {
            _stickerId = value;
        }
    }

    public CustomEggSticker StickerPrefab
    {
        get
        {
            return _stickerPrefab;
        }
        set
        {
            _stickerPrefab = value;
        }
    }
}
