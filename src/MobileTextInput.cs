using System;
using UnityEngine;

/// <summary>
/// Text typed on the device keyboard, sent to one listener at a time.
/// </summary>
public class MobileTextInput : ITextInput
{
    public event Action<string> OnInput = text => { };
    public event Action<AbstactTextInputListener> OnActivate = listener => { };
    public event Action<AbstactTextInputListener> OnDeactivate = listener => { };

    private TouchScreenKeyboard _keyboard;
    private AbstactTextInputListener _listener;
    private string _lastText;

    public void StartInput(AbstactTextInputListener textInputListener, string startText = "")
    {
        if (_listener != null && _listener != textInputListener)
            StopInput();

        _listener = textInputListener;
        _lastText = startText ?? string.Empty;
        _keyboard = TouchScreenKeyboard.Open(_lastText);

        OnActivate(textInputListener);
    }

    public void StopInput()
    {
        if (_listener == null)
            return;

        var listener = _listener;
        _listener = null;

        if (_keyboard != null)
        {
            _keyboard.active = false;
            _keyboard = null;
        }

        OnDeactivate(listener);
    }

    /// <summary>
    /// Sends the keyboard's text when it changes; a keyboard closed by the user ends the input.
    /// </summary>
    public void Tick()
    {
        if (_keyboard == null)
            return;

        var text = _keyboard.text ?? string.Empty;

        if (text != _lastText)
        {
            _lastText = text;
            OnInput(text);
        }

        if (_keyboard.status != TouchScreenKeyboard.Status.Visible)
            StopInput();
    }
}
