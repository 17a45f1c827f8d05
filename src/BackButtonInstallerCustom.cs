/*
 * Binds the scene's back and close-app buttons under string ids, then eagerly creates one
 * BackButtonControllerCustom bound to itself and its interfaces.
 */
using UnityEngine;
using Zenject;

/// <summary>
/// Инсталлер/конфиг кнопки в текущей сцене, которая считается кнопкой "назад" на экранчике.
/// </summary>
public class BackButtonInstallerCustom : MonoInstaller
{
    [SerializeField] protected tk2dUIItem _backButton;
	[SerializeField] protected tk2dUIItem _closeAppButton;
	
    public override void InstallBindings()
    {
		// An unassigned button is skipped, so that id has no binding in this scene.
		if(_backButton!=null)
        Container.Bind<tk2dUIItem>().WithId("BackButton").FromInstance(_backButton).AsSingle();
		if(_closeAppButton!=null)
        Container.Bind<tk2dUIItem>().WithId("CloseAppButton").FromInstance(_closeAppButton).AsSingle();
		
        Container.BindInterfacesAndSelfTo<BackButtonControllerCustom>().AsSingle().NonLazy();
    }
}
