/// <summary>
/// Popup purpose: buying, or buying and rewarding, a character or a figure.
/// </summary>
public enum PopupPuppose
{
    None = 0,
    CharacterBuyAndReward = 1,
    CharacterBuy = 2,
    FigureBuyAndReward = 3,
    FigureBuy = 4
}
