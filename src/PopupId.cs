/// <summary>
/// Identifies popups; numbering jumps from 12 to 100, so the values are not contiguous and cannot
/// be used directly as array indices.
/// </summary>
public enum PopupId
{
    None = 0,
    UnlockNewProduct = 1,
    UnlockNewShelf = 2,
    Win = 3,
    BuyShelves = 4,
    BuyCharacters = 5,
    BuyFullVersion = 6,
    WatchAdsForCharacter = 7,
    CustomEggConfirmExit = 8,
    CustomEggConfirmSave = 9,
    Settings = 10,
    ChooseLanguage = 11,
    AppodealAskForConsent = 12,
    Push = 100,
    Vote = 101,
    PurchaseCongratulation = 102,
    Win1 = 103,
    PopupsCamera = 104,
    BuyFullAndReward = 105,
    PopupWatchAds = 106,
    BuyRewardFigure = 107,
    Ticket = 108
}
