/*
 * Binds IInternetConnection to the given type as one shared instance.
 */
using Zenject;

public class InternetConnectionInstaller<T> : Installer<InternetConnectionInstaller<T>> where T : IInternetConnection
{
    public override void InstallBindings()
    {
        Container.Bind<IInternetConnection>().To<T>().AsSingle();
    }
}
