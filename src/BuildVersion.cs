/*
 * Reads a build version string from a text resource once and caches it. BuildVersionLabel shows it
 * next to Application.version; for example "1.2" and "45" give "v 1.2(45)".
 */
using UnityEngine;

public class BuildVersionHolder
{
    private static string _loadedVersion;

    public static string GetVersion()
    {
        // A missing asset caches an empty string, so each call tries the load again.
        if (string.IsNullOrEmpty(_loadedVersion))
        {
            Load();
        }

        return _loadedVersion;
    }

    private static void Load()
    {
        // Текстовый ассет с версией расположен в ресурсах по пути =>   Resources/Configs/Version
        TextAsset asset = Resources.Load<TextAsset>("Configs/Version");

        if (asset != null)
        {
            _loadedVersion = asset.text;
        }
        else
        {
            _loadedVersion = string.Empty;
        }
    }
}


public class BuildVersionLabel : MonoBehaviour
{
    [SerializeField] private TMPro.TMP_Text _textMesh;

    private void OnEnable()
    {
        _textMesh.text = string.Format("v {0}({1})", Application.version, BuildVersionHolder.GetVersion());
    }
}
