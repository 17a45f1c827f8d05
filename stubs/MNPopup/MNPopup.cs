// Stand-in for Mobile Native Pop-up's MNPopup (a native system dialog with buttons). Show() puts
// the dialog up (the stand-in-only Current); the user's part is played by the stand-in-only
// PressAction(title or index) and Dismiss(), which close it and run the matching callback.
// MNAndroidDialogTheme and MNDialogResult are declared in the game's src and are not used here.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MNPopup
{
    private readonly List<KeyValuePair<string, Action>> _actions = new List<KeyValuePair<string, Action>>();
    private Action _dismissListener;

    /// <summary>Stand-in only: the dialog that is up, or null.</summary>
    public static MNPopup Current { get; private set; }

    public string title { get; private set; }
    public string message { get; private set; }

    /// <summary>Stand-in only: the button titles in order.</summary>
    public IList<string> ActionTitles => _actions.Select(a => a.Key).ToList();

    static MNPopup()
    {
        EngineLoop.OnReset += () => Current = null;
    }

    public MNPopup(string title, string message)
    {
        this.title = title;
        this.message = message;
    }

    public void AddAction(string title, Action action)
    {
        _actions.Add(new KeyValuePair<string, Action>(title, action));
    }

    public void AddDismissListener(Action listener)
    {
        _dismissListener = listener;
    }

    public void Show()
    {
        Current = this;
    }

    /// <summary>Stand-in only: the user presses the button with this title.</summary>
    public void PressAction(string actionTitle)
    {
        PressAction(_actions.FindIndex(a => a.Key == actionTitle));
    }

    /// <summary>Stand-in only: the user presses the button at this index.</summary>
    public void PressAction(int index)
    {
        if (Current != this || index < 0 || index >= _actions.Count)
            return;

        Current = null;
        _actions[index].Value?.Invoke();
    }

    /// <summary>Stand-in only: the user dismisses the dialog without a button.</summary>
    public void Dismiss()
    {
        if (Current != this)
            return;

        Current = null;
        _dismissListener?.Invoke();
    }
}
