/*
 * Sets up the project-wide Zenject bindings. It registers the level changer and load screen,
 * in-app purchase services and the config ScriptableObjects from Resources. It also installs
 * sound, ads, feedback, popups, parental control, push notifications, analytics, localization and
 * internet checks. NonLazy bindings are created when the container starts; the rest are created on
 * first injection. Prefabs and assets are found by Resources path or by serialized prefab, so
 * those must exist.
 */
using ChooseCharacter.Shelf;
using Store;
using UnityEngine;
using Zenject;
using PushNotifications;
using Shopping.Config;
using SoundsFramework;
using Analytics;

public class GlobalInstaller : MonoInstaller
{
    [SerializeField] private GameObject connectionToStoreScreenPrefab;
    [SerializeField] private GameObject popupCameraPrefab;

	public override void InstallBindings()
    {
        Container.Bind<LevelChanger>().AsSingle();
		// The load screen component comes from a new instance of the prefab at Resources path
		// GUI/LoadscreenCameraPrefab.
		Container.Bind<LoadscreenManager>().FromComponentInNewPrefabResource("GUI/LoadscreenCameraPrefab").AsSingle();
		
        Container.Bind<InAppDictionary>().AsSingle();		
        // Consumers ask for IInAppManager and receive the Google Play implementation.
        Container.Bind<IInAppManager>().To<GooglePlayInAppManager>().AsSingle();
        // NonLazy instantiates the connection-to-store screen prefab at startup and takes its
        // InAppController component.
        Container.Bind<InAppController>().FromComponentInNewPrefab(connectionToStoreScreenPrefab).AsSingle().NonLazy();

        // Bound as IInitializable so Zenject calls its Initialize once the container is ready.
        Container.Bind<IInitializable>().To<ScreenNeverSleep>().AsSingle();
		
		// Each config holder is built from its ScriptableObject asset under Resources/Configs as
		// one instance per container.
		Container.Bind<CharacterConfigHolder>().FromNewScriptableObjectResource("Configs/CharacterConfigHolder").AsSingle();
		Container.Bind<ShelfConfigHolder>().FromNewScriptableObjectResource("Configs/ShelfConfigHolder").AsSingle().NonLazy();
		Container.Bind<ProductsConfigHolder>().FromNewScriptableObjectResource("Configs/ProductsConfigHolder").AsSingle();
		Container.Bind<CycleCharacterConfigHolder>().FromNewScriptableObjectResource("Configs/CycleCharacterConfigHolder").AsSingle();
        Container.Bind<GameplayConfig>().FromNewScriptableObjectResource("Configs/GameplayConfig").AsSingle();
        Container.Bind<PushRequestPopupRequestChecker>().FromNew().AsSingle();
        Container.Bind<VotePopupRequestChecker>().FromNew().AsSingle();
        Container.Bind<EasterEggsConfigHolder>().FromNewScriptableObjectResource("Configs/EasterEggsConfigHolder").AsSingle().NonLazy();
        Container.Bind<EasterStickerConfigHolder>().FromNewScriptableObjectResource("Configs/EasterStickerConfigHolder").AsSingle().NonLazy();
        Container.BindInterfacesAndSelfTo<FreeContentService>().AsSingle().NonLazy();

        Container.Install<SoundInstaller>();
        Container.Install<Advertisment.AdvertismentInstaller<AdvertismentController, Advertisment.AppodealAdBehavior>>();

        Container.Install<FeedbackInstaller<FeedbackController, FeedBackCheckerRequest>>();
        Container.Bind<Advertisment.IAskForConsent>().To<Advertisment.AskForConsent>().AsSingle().NonLazy();

		// PopupManager comes from a new instance of the serialized popup camera prefab.
		Container.Bind<PopupManager>().FromComponentInNewPrefab(popupCameraPrefab).AsSingle();
        Container.Install<CommonSubmoduleInstaller>();
        Container.Install<ParentalControl.ParentalControlInstaller<NumericParentalControl>>();
        Container.Install<GlobalPushNotificationInstaller>();
        Container.BindInterfacesAndSelfTo<AppTimerCounterReporter>().AsSingle();
        Container.Bind<IAnalyticsService>().To<AppMetricaService>().AsSingle();
        Container.Install<LocalPushNotificationInstaller<PushController, PushRequestChecker>>();
        // These two get their own new GameObjects and are created at startup.
        Container.Bind<UselessPlayerWatcher>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        Container.Bind<RateController>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
		Container.Install<Localization.LocalizationInstaller<Localization.SmartLocalizationController>>();
		Container.Install<InternetConnectionInstaller<InternetConnection>>();
    }
}
