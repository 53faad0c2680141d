using Common.Event;
using Melvevia;
using Melvevia.Signals;
using GalnoRex.Content;
using GalnoRex.Signals;
using CalvaVan.Utils;
using RestSharp;
using RestSharp.Deserializers;
using RestSharp.Serializers;
using UnityEngine;
using Zenject;

namespace GalnoRex
{
    /// <summary>
    /// Editor asset that registers the backend, sign-in, Melvevia and content services in the Zenject
    /// container. InstallBindings runs once per container.
    /// </summary>
    [CreateAssetMenu(fileName = "BackendInstaller", menuName = "Installers/BackendInstaller")]
    public class BackendInstaller : ScriptableObjectInstaller
    {
        [Header("GalnoRex")]
        [SerializeField]
        private BackendSettings _backendSettings;
        [SerializeField]
        private LoginController.Settings _loginSettings;

        [Header("Melvevia")]
        [SerializeField]
        private MelveviaSettings _melveviaSettings;

        [Header("Cheats")]
        [SerializeField, AssetPath(typeof(CountryCodeDetectOverrideView))]
        private string _countryCodeOverrideView;

        public override void InstallBindings()
        {
            // Both interfaces bind to FullSerializerWrapper. AsSingle of one concrete type makes
            // one instance, so the same wrapper handles request and response bodies.
            Container.Bind<ISerializer>().To<FullSerializerWrapper>().AsSingle();
            Container.Bind<IDeserializer>().To<FullSerializerWrapper>().AsSingle();

            InstallMelveviaBindings();
            InstallGalnoRexBindings();
            InstallContenBindings();
        }

        private void InstallMelveviaBindings()
        {
            // BindAllAsSingle registers the type under its own type and the interfaces it
            // implements, so one instance serves every contract.
            Container.BindAllAsSingle<MelveviaService>();
            Container.BindAllAsSingle<CoppaMailController>();
            Container.Bind<MelveviaErrorHandler>().AsSingle();

            Container.BindInstance(_melveviaSettings);
            // MelveviaService gets its own RestClient. Because of the WhenInjectedInto condition,
            // its base URL stays apart from the client BackendService changes.
            Container.Bind<IRestClient>().FromInstance(new RestClient()).WhenInjectedInto<MelveviaService>();

            // Every signal is bound with its Trigger. The Trigger is what producers inject to fire
            // the signal, so removing one breaks injection for every class that fires it.
            Container.BindSignal<NotAuthorizedSignal>();
            Container.BindTrigger<NotAuthorizedSignal.Trigger>();
            Container.BindSignal<IdentityAlreadyInUseSignal>();
            Container.BindTrigger<IdentityAlreadyInUseSignal.Trigger>();
            Container.BindSignal<InvalidCredentialsSignal>();
            Container.BindTrigger<InvalidCredentialsSignal.Trigger>();
            Container.BindSignal<IdentityValidationFailedSignal>();
            Container.BindTrigger<IdentityValidationFailedSignal.Trigger>();
            Container.BindSignal<GenericErrorSignal>();
            Container.BindTrigger<GenericErrorSignal.Trigger>();
            Container.BindSignal<BadRequestSignal>();
            Container.BindTrigger<BadRequestSignal.Trigger>();
            Container.BindSignal<IdentityNotFoundSignal>();
            Container.BindTrigger<IdentityNotFoundSignal.Trigger>();
        }

        private void InstallGalnoRexBindings()
        {
            Container.BindInstance(_backendSettings);
            Container.BindInstance(_loginSettings);

            Container.BindAllAsSingle<LoginController>();

            Container.Bind<BackendService>().AsSingle();
            Container.Bind<BackendErrorHandler>().AsSingle();
            Container.Bind<BackendEventResponseHandler>().AsSingle();

            // BackendService sets BaseUrl on this client in its constructor and again in
            // Initialize. It is kept separate so those changes never reach MelveviaService.
            Container.Bind<IRestClient>().FromInstance(new RestClient()).WhenInjectedInto<BackendService>();

            Container.BindSignal<BackendErrorSignal>();
            Container.BindTrigger<BackendErrorSignal.Trigger>();
            Container.BindSignal<AuthorizationErrorSignal>();
            Container.BindTrigger<AuthorizationErrorSignal.Trigger>();
            Container.BindSignal<CooldownErrorSignal>();
            Container.BindTrigger<CooldownErrorSignal.Trigger>();
            Container.BindSignal<NetworkErrorSignal>();
            Container.BindTrigger<NetworkErrorSignal.Trigger>();
            Container.BindSignal<LoggedInSignal>();
            Container.BindTrigger<LoggedInSignal.Trigger>();
            Container.BindSignal<LoggedOutSignal>();
            Container.BindTrigger<LoggedOutSignal.Trigger>();
        }

        private void InstallContenBindings()
        {
            Container.BindAllAsSingle<ContentManager>();
            Container.Bind<ContentLookup>().AsSingle();
            // CountryCodeDetectOverride is bound twice. AsSingle of one concrete type makes one
            // instance, so injecting the concrete type and injecting ICountryDetector give the
            // same object.
            Container.Bind<CountryCodeDetectOverride>().AsSingle();
            Container.Bind<ICountryDetector>().To<CountryCodeDetectOverride>().AsSingle();
        }
    }
}
