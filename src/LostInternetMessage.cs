/// <summary>
/// Selects which lost-connection message to show; none is the default 0.
/// </summary>
public enum LostInternetMessage
{
    none = 0,
    buy = 1,
    restore = 2,
    transition = 3,
    watchAds = 4
}
