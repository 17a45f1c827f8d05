/*
 * Binds ILocalizationController to one shared instance of T, created at install time rather than
 * on first request.
 */
using Zenject;

namespace Localization
{
    public class LocalizationInstaller<T> : Installer<LocalizationInstaller<T>> where T : ILocalizationController
    {
        public override void InstallBindings()
        {
            Container.Bind<ILocalizationController>().To<T>().AsSingle().NonLazy();
        }
    }
}
