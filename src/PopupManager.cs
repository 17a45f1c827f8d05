using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Lives on the popup camera prefab and keeps the stack of open popups. Popups are made by the
/// factory the current scene registers. OnPopupClose fires when a close starts (the popup already
/// counts as closed), OnPopupHide when its hide animation has ended and it is destroyed.
/// Popups still present when a new scene has loaded are destroyed without events.
/// </summary>
public class PopupManager : MonoBehaviour
{
    private class OpenedPopup
    {
        public AbstractPopupScreen Screen;
        public PopupId Id;
        public Action OnClose;
    }

    public event Action<PopupId> OnPopupShow = delegate { };
    public event Action<PopupId> OnPopupClose = delegate { };
    public event Action<PopupId> OnPopupHide = delegate { };

    private readonly List<OpenedPopup> _opened = new List<OpenedPopup>();
    private readonly List<OpenedPopup> _hiding = new List<OpenedPopup>();
    private PopupFactory _factory;
    private PopupCamera _popupCamera;
    private bool _askingToClose;

    public PopupCamera PopupCamera
    {
        get
        {
            if (_popupCamera == null) _popupCamera = GetComponentInChildren<PopupCamera>(true);
            return _popupCamera;
        }
    }

    public bool IsAnyPopupsOpened
    {
        get
        {
            // A popup destroyed from outside no longer counts as opened.
            _opened.RemoveAll(a => a.Screen == null);
            return _opened.Count > 0;
        }
    }

    public void RegisterFactory(PopupFactory factory)
    {
        _factory = factory;
    }

    /// <summary>
    /// args reach the popup's [Inject] members by type. onClose runs after the popup has hidden.
    /// </summary>
    public void ShowPopup(PopupId id, Action onClose = null, params object[] args)
    {
        if (_factory == null)
        {
            Debug.LogWarningFormat("Popup {0} not shown: no popup factory registered", id);
            return;
        }

        PopupData data = _factory.GetPopupData(id);
        if (data == null) return;

        AbstractPopupScreen screen = _factory.Create(data, args ?? new object[0]);
        if (screen == null) return;

        _opened.Add(new OpenedPopup { Screen = screen, Id = id, OnClose = onClose });
        OnPopupShow(id);
        screen.Show(data, null);
    }

    /// <summary>
    /// Closes the top popup; a popup with close confirmation is asked first and may refuse.
    /// callback runs after the popup has hidden.
    /// </summary>
    public void ClosePopup(Action callback = null)
    {
        if (!IsAnyPopupsOpened || _askingToClose) return;

        OpenedPopup top = _opened[_opened.Count - 1];
        PopupScreenWindowWithCloseConfirmation confirmation = top.Screen as PopupScreenWindowWithCloseConfirmation;

        if (confirmation == null)
        {
            Close(top, callback);
            return;
        }

        _askingToClose = true;
        confirmation.AskToClosePopup(() =>
        {
            _askingToClose = false;
            Close(top, callback);
        }, () => _askingToClose = false);
    }

    private void Close(OpenedPopup popup, Action callback)
    {
        if (!_opened.Remove(popup)) return;

        _hiding.Add(popup);
        OnPopupClose(popup.Id);

        popup.Screen.Hide(() =>
        {
            if (!_hiding.Remove(popup)) return;

            if (popup.Screen != null) Destroy(popup.Screen.gameObject);
            OnPopupHide(popup.Id);
            popup.OnClose?.Invoke();
            callback?.Invoke();
        });
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        _opened.ForEach(DestroyScreen);
        _hiding.ForEach(DestroyScreen);
        _opened.Clear();
        _hiding.Clear();
        _askingToClose = false;
    }

    private void DestroyScreen(OpenedPopup popup)
    {
        if (popup.Screen != null) Destroy(popup.Screen.gameObject);
    }

    private void OnEnable()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }
}
