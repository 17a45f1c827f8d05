/*
 * Binds the given checker and controller subclasses as single instances under their base classes,
 * PushRequestChecker and PushController.
 */
using Zenject;

namespace PushNotifications
{
    public class LocalPushNotificationInstaller<TController, TChecker> : Installer<LocalPushNotificationInstaller<TController, TChecker>>
        where TController : PushController
        where TChecker : PushRequestChecker
    {
        public override void InstallBindings()
        {
            Container.Bind<PushRequestChecker>().To<TChecker>().AsSingle();
            Container.Bind<PushController>().To<TController>().AsSingle();
        }
    }
}
