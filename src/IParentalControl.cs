/*
 * Exposes a question, a bool result event, and a transition gate taking two actions.
 */
using System;

public interface IParentalControl
{
    event Action<bool> OnParentalControlResult;

    string Question { get; }

    void ControlTransition(Action transition, Action parentalControl);
}
