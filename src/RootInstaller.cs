/*
 * Fills the Zenject container with the game's services when the context installs. Signals come
 * first, then engine bridges, serializers, storage, downloads and localization, then the player
 * and web groups, error handling and cheats. Most services are AsSingle, one shared instance
 * created on first request. SaveData, ErrorController and CheatInstaller are NonLazy, so they are
 * built as soon as installing ends. Each settings object is the serialized instance on this
 * component, bound by its type, so the class that takes that Settings type receives it by
 * injection.
 */
using CalvaVan.Cheats;
using CalvaVan.UI;
using CalvaVan.Utils;
using Common;
using Common.Browser;
using Common.Content;
using Common.Download;
using Common.Json;
using Common.Signals;
using Common.User;
using RSG;
using SyradexApps.ErrorApp;
using Temple.Mobile;
using UnityEngine;
using Zenject;

/// <summary>
/// The game's own bindings, installed first by the project context that holds this component and the
/// objects that live across scenes. The settings below are the defaults that SettingsOverrideInstaller may
/// replace.
/// </summary>
public class RootInstaller : MonoInstaller
{
    /// <summary>
    /// These are bound below by their type through BindInstance, so a class gets one of them by
    /// asking for its Settings type.
    /// </summary>
    [SerializeField]
    private PlayerRank.Settings _playerRankSettings;
    [SerializeField]
    private ErrorController.Settings _errorSettings;
    [SerializeField]
    private TermsAndPrivacyController.Settings _termsAndPrivacySettings;
    [SerializeField]
    private BrowserController.Settings _browserSettings;
    [SerializeField]
    private TextureDownloader.Settings _textureDownloaderSettings;
    [SerializeField]
    private ImageDownloadSpinner.Settings _imageDownloadSpinnerSettings;

    public override void InstallBindings()
    {
        Container.Install<AppSignalsInstaller>();
        Container.Install<CommonSignalsInstaller>();
        // Each signal is bound together with its Trigger, the type code uses to fire that signal.
        Container.BindSignal<PlayerUpdatedSignal>();
        Container.BindTrigger<PlayerUpdatedSignal.Trigger>();
        Container.BindSignal<ContentUpdatedSignal>();
        Container.BindTrigger<ContentUpdatedSignal.Trigger>();

        // Passing true lets GetComponentInChildren find the component on an inactive child object
        // as well.
        Container.Bind<ICoroutineProvider>().FromInstance(GetComponentInChildren<UnityBridge>(true));
        Container.Bind<IJsonSerializer>().To<FullSerializerJsonSerializer>().AsSingle();
        Container.Bind<IJsonDeserializer>().To<FullSerializerJsonSerializer>().AsSingle();
        Container.BindAllAsSingle<LocalProfileManager>();
        Container.Bind<SaveData>().AsSingle().NonLazy();
        Container.Bind<IFileDownloader>().To<WWWAdapter>().AsSingle();
        Container.Bind<SceneLoader>().AsSingle();
        Container.Bind<ICurrentLanguage>().To<SyradexLocalizer>().AsSingle();
        // Resources.Load looks under a Resources folder at this path and gives null when no asset
        // is there.
        Container.BindInstance(Resources.Load<ReachabilitySettings>("Settings/ReachabilitySettings"));
        Container.Bind<IInternetReachabilityChecker>().To<PingInternetReachabilityChecker>().AsSingle();
        Container.BindAllAsSingle<AndroidBackButtonController>();
        // The Transform handed to the factory's Create is passed to the new ModalRateWindow as an
        // injected argument. The window itself is made from the prefab at UI/ModalRateWindow under
        // Resources.
        Container.BindFactory<Transform, ModalRateWindow, ModalRateWindow.Factory>().FromPrefabResource("UI/ModalRateWindow");

        InstallPlayerBindings();
        InstallWebBindings();

        Container.BindInstance(_errorSettings);
        // NonLazy, so the error controller exists from the start instead of waiting for something
        // to request it.
        Container.Bind<ErrorController>().AsSingle().NonLazy();

        // Taken from a child of this object, inactive ones included, in the same way as the
        // UnityBridge above.
        Container.Bind<DebugConsole>().FromInstance(GetComponentInChildren<DebugConsole>(true));
        // NonLazy, so the cheat setup is built during startup even though nothing injects it.
        Container.Bind<CheatInstaller>().AsSingle().NonLazy();
    }

    /// <summary>
    /// The online player: its state, rank, cooldowns and profile files.
    /// </summary>
    private void InstallPlayerBindings()
    {
        Container.Bind<Common.User.Player>().AsSingle();
        Container.BindInstance(_playerRankSettings);
        Container.Bind<PlayerRank>().AsSingle();
        Container.Bind<CooldownController>().AsSingle();
        Container.Bind<PlayerController>().AsSingle();
        Container.BindAllAsSingle<ProfileManager>();
    }

    /// <summary>
    /// Terms, the browser and the image downloads with their disk cache.
    /// </summary>
    private void InstallWebBindings()
    {
        // Each settings instance is bound just before the class that uses it, keeping each pair
        // together.
        Container.BindInstance(_termsAndPrivacySettings);
        Container.Bind<TermsAndPrivacyController>().AsSingle();
        Container.BindInstance(_browserSettings);
        Container.Bind<BrowserController>().AsSingle();
        Container.Bind<CountryHelper>().AsSingle();

        // The disk cache, the URI cache of texture promises and the downloader are all single
        // instances, so every image request shares the same caches.
        Container.Bind<DiskCache>().AsSingle();
        Container.Bind<UriAssetCache<Promise<Texture2D>>>().AsSingle();
        Container.BindInstance(_textureDownloaderSettings);
        Container.Bind<IAssetDownloader<Texture2D>>().To<TextureDownloader>().AsSingle();
        Container.BindInstance(_imageDownloadSpinnerSettings);
        Container.Bind<ImageDownloadSpinner>().AsSingle();
    }
}
