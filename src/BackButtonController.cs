using System;
using UnityEngine;
using Zenject;

/// <summary>
/// Watches the device back key (Escape) in every scene but the logo. A press closes the open popup,
/// else clicks the scene's back button, else its close-app button; it is ignored while a level
/// loads.
/// </summary>
public class BackButtonController : IInitializable, ITickable, IDisposable
{
    [Inject] private readonly LevelChanger _levelChanger;
    [Inject] protected readonly PopupManager _popupManager;
    [InjectOptional(Id = "BackButton")] protected readonly tk2dUIItem _backButton;
    [InjectOptional(Id = "CloseAppButton")] protected readonly tk2dUIItem _closeAppButton;

    protected bool _isSceneLoading;

    public void Initialize()
    {
        _isSceneLoading = _levelChanger.IsLoading;
        _levelChanger.OnStartLoad += StartLoadHandler;
        _levelChanger.OnEndLoad += EndLoadHandler;
    }

    public void Dispose()
    {
        _levelChanger.OnStartLoad -= StartLoadHandler;
        _levelChanger.OnEndLoad -= EndLoadHandler;
    }

    public void Tick()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) OnBackButtonPressed();
    }

    protected virtual void OnBackButtonPressed()
    {
        if (_isSceneLoading) return;

        if (_popupManager.IsAnyPopupsOpened)
            _popupManager.ClosePopup();
        else if (_backButton != null)
            _backButton.SimulateClick();
        else if (_closeAppButton != null)
            _closeAppButton.SimulateClick();
    }

    private void StartLoadHandler(LevelId levelId)
    {
        _isSceneLoading = true;
    }

    private void EndLoadHandler(LevelId levelId)
    {
        _isSceneLoading = false;
    }
}
