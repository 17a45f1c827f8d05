/*
 * Button that accepts the push request: it marks the request checker as succeeded, confirms with
 * the push controller, logs a yes event to AppMetrica, reports the acceptance and closes the
 * popup.
 */
using UnityEngine;
using Zenject;

public class PopupPushRequestYesButton : AbstractButton 
{
    [Inject]
    private PopupManager _popupManager;
    [Inject]
    private PushNotifications.PushController _pushController;
    [Inject]
    private PushRequestPopupRequestChecker _pushRequestChecker;
    [Inject]
    private AppTimerCounterReporter _appTimerCounterReporter;

    protected override void ButtonAction()
    {
        // The flag is already true when the push controller confirms.
        _pushRequestChecker.PushRequestSuccess = true;

        _pushController.PushRequestConfirm();
        AnalyticsController.LogEventToAppMetrica("Pushes", new System.Collections.Generic.List<string>(){"yes_button"});
        _appTimerCounterReporter.ReportRatePush(true);
        
        _popupManager.ClosePopup();
    }
}
