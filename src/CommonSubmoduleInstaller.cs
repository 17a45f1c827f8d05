/*
 * Registers shared services; NonLazy ones are built at container startup, so DeviceInfo fills its
 * static properties early.
 */
using Zenject;

public class CommonSubmoduleInstaller : Installer<CommonSubmoduleInstaller>
{
	public override void InstallBindings()
	{
		InstallSystemDialogs();
		Container.BindInterfacesAndSelfTo<DeviceInfo>().AsSingle().NonLazy();
		// AppTimeCounterService is a MonoBehaviour, so it gets its own game object to receive
		// Update and pause callbacks.
		Container.BindInterfacesAndSelfTo<AppTimeCounterService>().FromNewComponentOnNewGameObject().AsSingle();
		Container.Bind<IOSNativeReview>().FromNew().AsSingle();
		Container.BindInterfacesAndSelfTo<MobileTextInput>().AsSingle().NonLazy();
	}

	private void InstallSystemDialogs() {
		Container.Bind<ISystemDialogService>().To<AndroidSystemDialogService>().AsSingle().NonLazy();
	}
}
