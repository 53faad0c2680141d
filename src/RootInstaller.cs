using CalvaVan.Utils;
using Common;
using Common.Download;
using Common.Json;
using Common.Signals;
using Common.User;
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

        Container.Bind<ICoroutineProvider>().FromInstance(GetComponentInChildren<UnityBridge>());
        Container.Bind<IJsonSerializer>().To<FullSerializerJsonSerializer>().AsSingle();
        Container.Bind<IJsonDeserializer>().To<FullSerializerJsonSerializer>().AsSingle();
        Container.BindAllAsSingle<LocalProfileManager>();
        Container.Bind<SaveData>().AsSingle().NonLazy();
        Container.Bind<IFileDownloader>().To<WWWAdapter>().AsSingle();
    }
}
