/*
 * Turns a button press into focus on a shared injected text input. Pressing activates the
 * listener, which subscribes to the input's text stream and hands over its current text. Each
 * incoming string then goes through the Text setter to the subclass's SetText and to
 * OnTextChanged. Focus ends when the input reports this listener deactivating, when it reports
 * another listener activating, or when the component is disabled.
 */
using System;
using UnityEngine;
using Zenject;

public abstract class AbstactTextInputListener : AbstractButton
{
    [Inject]
    protected readonly ITextInput _textInput;

    [SerializeField]
    protected GameObject _emptyDisplayText;

    /// <summary>
    /// Events start with empty handlers so they can be raised when nothing has subscribed.
    /// </summary>
    public event Action<string> OnTextChanged = text => { };
    public event Action OnFocusEnable = () => { };
    public event Action OnFocusDisable = () => { };

    private bool _activated;

    protected string _text;

    public string Text
    {
        get { return _text; }
        set
        {
            // Repeated equal values, including two nulls, change nothing and raise no event.
            if (string.Equals(_text, value)) return;

            _text = value;

            if (_emptyDisplayText != null)
                _emptyDisplayText.SetActive(string.IsNullOrEmpty(value));

            SetText(value);
            OnTextChanged(value);
        }
    }



    protected override void OnEnable()
    {
        base.OnEnable();

        _textInput.OnActivate += ActivateHandler;
        _textInput.OnDeactivate += DeactivateHandler;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        _textInput.OnActivate -= ActivateHandler;
        _textInput.OnDeactivate -= DeactivateHandler;

        Deactivate();
    }



    private void ActivateHandler(AbstactTextInputListener textInputListener)
    {
        if (textInputListener != this)
            Deactivate();
    }

    private void DeactivateHandler(AbstactTextInputListener textInputListener)
    {
        if (textInputListener == this)
            Deactivate();
    }

    private void InputHandler(string text)
    {
        Text = text;
    }

    protected abstract void SetText(string text);

    public void Activate()
    {
        // The flag keeps a second press from adding InputHandler twice.
        if (_activated) return;
        _activated = true;

        _textInput.OnInput += InputHandler;

        OnFocusEnable();
        _textInput.StartInput(this, Text);
    }

    public void Deactivate()
    {
        if (!_activated) return;
        _activated = false;

        _textInput.OnInput -= InputHandler;

        OnFocusDisable();
    }

    protected override void ButtonAction()
    {
        Activate();
    }
}
