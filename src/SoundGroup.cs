/// <summary>
/// Sound categories sfx, music and voice, numbered from 0.
/// </summary>
public enum SoundGroup
{
    Sfx = 0,
    Music = 1,
    Voice = 2
}
