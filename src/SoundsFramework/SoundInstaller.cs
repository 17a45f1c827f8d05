/*
 * Binds the saved settings as a singleton with its interfaces, so Zenject calls Initialize, and
 * SoundManager as one new GameObject component.
 */
using Zenject;

namespace SoundsFramework
{
    public class SoundInstaller : Installer<SoundInstaller>
    {
        public override void InstallBindings()
        {
            Container.BindInterfacesAndSelfTo<SoundSavedSettings>().AsSingle();
            Container.Bind<SoundManager>().FromNewComponentOnNewGameObject().AsSingle();
        }
    }
}
