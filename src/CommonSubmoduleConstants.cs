/// <summary>
/// Holds string constants; the version load path is the save path taken relative to Resources and
/// without its extension, beside prefab paths and a popups config key.
/// </summary>
public static class CommonSubmoduleConstants
{
    #region CommonSubmodule
    public const string VersionHandlerSaveResourcesPath = "Resources/Configs/Version.txt";
    public const string VersionHandlerFileLoadPath = "Configs/Version";
    public const string LoadscreenPrefabPath = "CommonGUI/LoadscreenCameraPrefab";
    public const string PopupsCameraPrefabPath = "CommonGUI/PopupsCamera";
    #endregion

    #region TimerModule
    public const string POPUPS_CONFIG = "PopupsConfig";
    #endregion
} 
