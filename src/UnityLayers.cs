/// <summary>
/// Layer numbers of the project's layers (the popup camera draws only the Popup layer).
/// </summary>
public enum UnityLayers
{
    Popup = 8
}
