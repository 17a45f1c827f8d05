using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

/// <summary>
/// Moves between levels: each LevelId is the name of its scene. The load screen stays up while the
/// scene loads; OnStartLoad reports the next level before the load, OnEndLoad the loaded one after.
/// </summary>
public class LevelChanger
{
    [Inject] private readonly LoadscreenManager _loadscreenManager;

    public event Action<LevelId> OnStartLoad = levelId => { };
    public event Action<LevelId> OnEndLoad = levelId => { };

    private LevelId _lastLoadedLevel;
    private LevelId? _loadingLevel;

    public bool IsLoading => _loadingLevel.HasValue;

    /// <summary>
    /// The level of the active scene (the last loaded level when the scene isn't a level).
    /// </summary>
    public LevelId CurrentLevel
    {
        get
        {
            LevelId level;
            return Enum.TryParse(SceneManager.GetActiveScene().name, out level) ? level : _lastLoadedLevel;
        }
    }

    /// <summary>
    /// forceProgressSave writes PlayerPrefs to disk before leaving. A request made while a level is
    /// loading is dropped.
    /// </summary>
    public void StartLoadLevel(LevelId levelId, bool forceProgressSave = true)
    {
        if (_loadingLevel.HasValue) return;

        if (forceProgressSave) PlayerPrefs.Save();

        _loadingLevel = levelId;
        OnStartLoad(levelId);
        _loadscreenManager.Show();

        SceneManager.sceneLoaded += SceneLoadedHandler;
        SceneManager.LoadSceneAsync(levelId.ToString());
    }

    private void SceneLoadedHandler(Scene scene, LoadSceneMode mode)
    {
        if (!_loadingLevel.HasValue || scene.name != _loadingLevel.Value.ToString()) return;

        SceneManager.sceneLoaded -= SceneLoadedHandler;
        _lastLoadedLevel = _loadingLevel.Value;
        _loadingLevel = null;

        _loadscreenManager.Hide();
        OnEndLoad(_lastLoadedLevel);
    }
}
