/// <summary>
/// Identifies game levels numbered 0 to 9, starting with Logo.
/// </summary>
public enum LevelId
{
    Logo = 0,
    MainMenu = 1,
    ChooseCharacter = 2,
    Shop = 3,
    CustomTree = 4,
    EasterEggCustom = 5,
    EasterGame = 6,
    SnowFigures = 7,
    CarTrunk = 8,
    MinigameTransition = 9
}
