using System;

/// <summary>
/// A window that must agree before PopupManager closes it: onSuccess goes on with the close,
/// onFailed keeps the window open.
/// </summary>
public abstract class PopupScreenWindowWithCloseConfirmation : PopupScreenWindow
{
    public abstract void AskToClosePopup(Action onSuccess, Action onFailed);
}
