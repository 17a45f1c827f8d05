/// <summary>
/// Popup layout kinds: window, fullscreen, or window without background.
/// </summary>
public enum PopupType
{
    window = 0,
    fullscreen = 1,
    windowWithoutBG = 2
}
