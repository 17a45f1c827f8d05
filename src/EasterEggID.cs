/// <summary>
/// Identifies ten eggs by values 1 to 10; zero means none.
/// </summary>
public enum EasterEggID
{
    None = 0,
    Egg_01 = 1,
    Egg_02 = 2,
    Egg_03 = 3,
    Egg_04 = 4,
    Egg_05 = 5,
    Egg_06 = 6,
    Egg_07 = 7,
    Egg_08 = 8,
    Egg_09 = 9,
    Egg_10 = 10
}
