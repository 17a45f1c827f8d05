using System;
using System.Collections.Generic;
using Localization;
using UnityEngine;
using Zenject;

/// <summary>
/// Checks the device's network state; with none, tells the user in a system dialog.
/// </summary>
public class InternetConnection : IInternetConnection
{
    [Inject] private readonly ISystemDialogService _systemDialogService;
    [Inject] private readonly ILocalizationController _localizationController;

    public bool IsInternetExists => Application.internetReachability != NetworkReachability.NotReachable;

    /// <summary>
    /// Offline with a message type: onFail runs when the message is closed; with none, at once.
    /// </summary>
    public void CheckConnection(Action onSuccess, Action onFail, LostInternetMessage messageType = LostInternetMessage.none)
    {
        if (IsInternetExists)
        {
            onSuccess?.Invoke();
            return;
        }

        if (messageType == LostInternetMessage.none)
        {
            onFail?.Invoke();
            return;
        }

        ShowLostInternetMessage(messageType, onFail);
    }

    public void ShowLostInternetMessage(LostInternetMessage messageType, Action onClose = null)
    {
        _systemDialogService.Show(new MobileSystemDialog(
            _localizationController.GetText("Common.Allert.Attention"),
            _localizationController.GetText("Common.LostInternet." + messageType),
            new List<MobileSystemDialogButton> { new MobileSystemDialogButton(_localizationController.GetText("Common.Ok"), onClose) },
            onClose));
    }
}
