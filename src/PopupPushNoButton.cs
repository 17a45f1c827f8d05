/*
 * Button that reports the push request as declined and then closes the current popup.
 */
using UnityEngine;
using Zenject;

public class PopupPushNoButton : AbstractButton 
{
    [Inject]
    private AppTimerCounterReporter _appTimerCounterReporter;
    [Inject]
    private readonly PopupManager _popupManager;

    protected override void ButtonAction()
    {
        _appTimerCounterReporter.ReportRatePush(false);
        _popupManager.ClosePopup();
    }
}
