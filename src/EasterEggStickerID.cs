/// <summary>
/// Identifies twenty stickers by values 1 to 20, each equal to its numeric suffix; None is 0, so a
/// default-initialized value selects no sticker.
/// </summary>
public enum EasterEggStickerID
{
    None = 0,
    Sticker_01 = 1,
    Sticker_02 = 2,
    Sticker_03 = 3,
    Sticker_04 = 4,
    Sticker_05 = 5,
    Sticker_06 = 6,
    Sticker_07 = 7,
    Sticker_08 = 8,
    Sticker_09 = 9,
    Sticker_10 = 10,
    Sticker_11 = 11,
    Sticker_12 = 12,
    Sticker_13 = 13,
    Sticker_14 = 14,
    Sticker_15 = 15,
    Sticker_16 = 16,
    Sticker_17 = 17,
    Sticker_18 = 18,
    Sticker_19 = 19,
    Sticker_20 = 20
}
