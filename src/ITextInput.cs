/*
 * As a Zenject ITickable it is ticked each frame; it starts and stops text input for a listener
 * and raises input, activation and deactivation events.
 */
using System;
using Zenject;

public interface ITextInput : ITickable
{
    event Action<string> OnInput;
    event Action<AbstactTextInputListener> OnActivate;
    event Action<AbstactTextInputListener> OnDeactivate;

    void StartInput(AbstactTextInputListener textInputListener, string startText = "");

    void StopInput();
}
