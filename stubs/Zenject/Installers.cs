// Replacement for Zenject's installers, written from the game's callers: Installer<TDerived> (plain class
// made and injected by Container.Install<T>()), MonoInstaller and MonoInstaller<TDerived> (components a
// context lists; the context injects them, then calls InstallBindings).
using UnityEngine;

namespace Zenject
{
    public abstract class InstallerBase
    {
        [Inject] DiContainer _container = null;

        protected DiContainer Container => _container;

        public abstract void InstallBindings();
    }

    public abstract class Installer<TDerived> : InstallerBase where TDerived : Installer<TDerived>
    {
    }

    public class MonoInstaller : MonoBehaviour
    {
        [Inject] protected DiContainer Container { get; set; }

        public virtual void InstallBindings() { throw new System.NotImplementedException(); }
    }

    public class MonoInstaller<TDerived> : MonoInstaller where TDerived : MonoInstaller<TDerived> { }
}
