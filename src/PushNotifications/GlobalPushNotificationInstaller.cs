using Zenject;

namespace PushNotifications
{
    /// <summary>
    /// Starts the push service with the project context.
    /// </summary>
    public class GlobalPushNotificationInstaller : Installer<GlobalPushNotificationInstaller>
    {
        public override void InstallBindings()
        {
            Container.BindInterfacesTo<PushServiceInitializer>().AsSingle();
        }
    }

    public class PushServiceInitializer : IInitializable
    {
        /// <summary>
        /// The push service account id; none is set in this build.
        /// </summary>
        private const string AppId = "";

        public void Initialize()
        {
            OneSignal.Init(AppId);
        }
    }
}
