/// <summary>
/// Selects an Android dialog theme: device default, Holo or traditional, each dark or light.
/// </summary>
public enum MNAndroidDialogTheme
{
    ThemeDeviceDefaultDark = 0,
    ThemeDeviceDefaultLight = 1,
    ThemeHoloDark = 2,
    ThemeHoloLight = 3,
    ThemeTraditional = 4
}
