/*
 * Registers one shared T under both its interfaces and its own type, so injections of
 * IParentalControl and of the concrete type get the same instance.
 */
using Zenject;

namespace ParentalControl
{
    public class ParentalControlInstaller<T> : Installer<ParentalControlInstaller<T>> where T : IParentalControl
    {
        public override void InstallBindings()
        {
            Container.BindInterfacesAndSelfTo<T>().AsSingle().NonLazy();
        }
    }
}
