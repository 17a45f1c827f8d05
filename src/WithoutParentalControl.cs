/*
 * Gate that lets everything through: ControlTransition runs the transition at once and never
 * raises the result event.
 */
using System;

public class WithoutParentalControl : IParentalControl
{
    public event Action<bool> OnParentalControlResult;
    public string Question => string.Empty;

    public void ControlTransition(Action transition, Action parentalControl)
    {
        transition?.Invoke();
    }
}
