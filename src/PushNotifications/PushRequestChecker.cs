namespace PushNotifications
{
    /// <summary>
    /// Whether the system still has to ask the user for push permission.
    /// </summary>
    public class PushRequestChecker
    {
        public virtual bool IsRequestNeeded => (OSNotificationPermission)OneSignal.NotificationPermission == OSNotificationPermission.NotDetermined;
    }
}
