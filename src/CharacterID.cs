/// <summary>
/// Identifies eight characters by values 1 to 8; zero means none.
/// </summary>
public enum CharacterID
{
    None = 0,
    Kompot = 1,
    Lapa = 2,
    Gonya = 3,
    Karamelka = 4,
    Korzik = 5,
    Nudik = 6,
    Sazhik = 7,
    Shurup = 8
}
