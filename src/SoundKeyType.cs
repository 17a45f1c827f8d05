/// <summary>
/// Says whether a sound is looked up by key or by tag.
/// </summary>
public enum SoundKeyType
{
    key = 0,
    tag = 1
}
