/*
 * Binds one shared PopupFactory under its own type and each interface it implements.
 */
using Zenject;

public class CommonPopupInstaller : MonoInstaller
{
	// Install bindings
	public override void InstallBindings()
	{
		Container.BindInterfacesAndSelfTo<PopupFactory>().AsSingle();
	}
}
