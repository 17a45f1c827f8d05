/*
 * Binds one ad controller type and one ad network type into a Zenject container, each as a single
 * instance. The controller is also bound under its interfaces, so Zenject calls its Initialize and
 * Dispose.
 */
using Advertisment.Additional;
using Zenject;

namespace Advertisment
{
    public class AdvertismentInstaller<TController, TBehavior> : Installer<AdvertismentInstaller<TController, TBehavior>>
        where TController : AdvertismentController
        where TBehavior : IAdBehavior
    {
        public override void InstallBindings()
        {
            // NonLazy: the ad network starts with the project context.
            Container.BindInterfacesAndSelfTo<TController>().AsSingle().NonLazy();
            Container.Bind<IAdBehavior>().To<TBehavior>().AsSingle();
            Container.Bind<AdvertismentBannerController>().AsSingle();
            Container.BindInterfacesTo<AdvertismentSoundSwitcher>().AsSingle();
        }
    }
}
