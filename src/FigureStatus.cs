/// <summary>
/// Figure access state, using the same names and values as CharacterStatus.
/// </summary>
public enum FigureStatus
{
    None = 0,
    Free = 1,
    Ads = 2,
    InApp = 3
}
