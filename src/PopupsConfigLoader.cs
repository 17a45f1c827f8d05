/*
 * Reads the popup list from Configs/PopupsConfig and returns an empty list when nothing loads.
 */
using System.Collections.Generic;

public class PopupsConfigLoader
{
    private const string PopupsConfigFilePath = "Configs/PopupsConfig";
    
    public static List<PopupData> LoadConfig()
    {
        return FileManager.LoadFromResources<List<PopupData>>(PopupsConfigFilePath) ?? new List<PopupData>();
    }
}
