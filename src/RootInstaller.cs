using CalvaVan.UI;
using CalvaVan.Utils;
using Common;
using Common.Content;
using Common.Download;
using Common.Json;
using Common.Signals;
using Common.User;
using UnityEngine;
using Zenject;

/// <summary>
/// The game's own bindings, installed first by the project context that holds this component and the
/// objects that live across scenes.
/// </summary>
public class RootInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
        Container.Install<AppSignalsInstaller>();
        Container.Install<CommonSignalsInstaller>();
        Container.BindSignal<PlayerUpdatedSignal>();
        Container.BindTrigger<PlayerUpdatedSignal.Trigger>();
        Container.BindSignal<ContentUpdatedSignal>();
        Container.BindTrigger<ContentUpdatedSignal.Trigger>();

        Container.Bind<ICoroutineProvider>().FromInstance(GetComponentInChildren<UnityBridge>(true));
        Container.Bind<IJsonSerializer>().To<FullSerializerJsonSerializer>().AsSingle();
        Container.Bind<IJsonDeserializer>().To<FullSerializerJsonSerializer>().AsSingle();
        Container.BindAllAsSingle<LocalProfileManager>();
        Container.Bind<SaveData>().AsSingle().NonLazy();
        Container.Bind<IFileDownloader>().To<WWWAdapter>().AsSingle();
        Container.Bind<SceneLoader>().AsSingle();
        Container.Bind<ICurrentLanguage>().To<SyradexLocalizer>().AsSingle();
        Container.BindInstance(Resources.Load<ReachabilitySettings>("Settings/ReachabilitySettings"));
        Container.Bind<IInternetReachabilityChecker>().To<PingInternetReachabilityChecker>().AsSingle();
        Container.BindAllAsSingle<AndroidBackButtonController>();
        Container.BindFactory<Transform, ModalRateWindow, ModalRateWindow.Factory>().FromPrefabResource("UI/ModalRateWindow");
    }
}
