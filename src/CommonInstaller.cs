using UnityEngine.SceneManagement;
using Zenject;

/// <summary>
/// Общий конфиг для инсталлеров, которые создают объекты на КАЖДОЙ сцене.
/// то есть это то, чего нет только например на кэттле и логотипе.
/// То, что существует на КАЖДОЙ сцене - инсталлить сразу в Project контекст, ибо это дешевле
/// </summary>
public class CommonInstaller : MonoInstaller
{
    /// <summary>
    /// Runs per scene: every scene except the logo gets a BackButtonController.
    /// </summary>
    public override void InstallBindings()
    {
        // создается всегда, кроме случаев когда текущ сцена логотип
        if (SceneManager.GetActiveScene().name == LevelId.Logo.ToString()) return;
        // NonLazy so that it is created immediately even if nothing injects it.
        Container.BindInterfacesAndSelfTo<BackButtonController>().AsSingle().NonLazy();
    }
}
