using UnityEngine;

/// <summary>
/// Sits on the load screen camera prefab ("GUI/LoadscreenCameraPrefab"); LevelChanger shows the
/// load screen while a level loads. It lives across scenes.
/// </summary>
public class LoadscreenManager : MonoBehaviour
{
    [SerializeField] private LoadScreen _loadScreen;

    private bool _shown;

    private LoadScreen View
    {
        get
        {
            if (_loadScreen == null) _loadScreen = GetComponentInChildren<LoadScreen>(true);
            return _loadScreen;
        }
    }

    /// <summary>
    /// Starts hidden unless a load was already asked for before Awake.
    /// </summary>
    private void Awake()
    {
        if (transform.parent == null) DontDestroyOnLoad(gameObject);
        View.gameObject.SetActive(_shown);
    }

    public void Show()
    {
        _shown = true;
        View.gameObject.SetActive(true);
    }

    public void Hide()
    {
        _shown = false;
        View.gameObject.SetActive(false);
    }
}
