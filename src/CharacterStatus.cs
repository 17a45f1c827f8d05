/// <summary>
/// Character access state: none, free, ads or in-app, numbered 0 to 3.
/// </summary>
public enum CharacterStatus
{
    None = 0,
    Free = 1,
    Ads = 2,
    InApp = 3
}
