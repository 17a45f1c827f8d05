using System.Collections.Generic;
using Zenject;

namespace PushNotifications
{
    public class PushController
    {
        [Inject] private readonly PushRequestChecker _pushRequestChecker;

        /// <summary>
        /// The user agreed in the game's popup: the system permission prompt follows, unless the
        /// permission is already decided.
        /// </summary>
        public void PushRequestConfirm()
        {
            if (!_pushRequestChecker.IsRequestNeeded)
                return;

            OneSignal.PromptForPushNotificationsWithUserResponse(accepted =>
            {
                AnalyticsController.LogEventToAppMetrica("Pushes", new List<string> { accepted ? "permission_granted" : "permission_denied" });
            });
        }
    }
}
