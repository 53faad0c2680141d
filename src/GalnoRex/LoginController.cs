using System;
using Common.Content;
using Common.User;
using Melvevia;
using Melvevia.Signals;
using GalnoRex.Content;
using GalnoRex.Signals;
using CalvaVan.Utils;
using RSG;
using UnityEngine;
using Zenject;
 
namespace GalnoRex
{
    /// <summary>
    /// Drives login: a melvevia token is exchanged for a backend session, then player state and all
    /// content are synced. Auth-error signals restart the chain.
    /// </summary>
    public sealed class LoginController : IDisposable
    {
#region Unity Inspector Settings
 
        [Serializable]
        public class Settings
        {
            [SerializeField][SceneSelect] private string _loginScene;
 
            public string LoginScene { get { return _loginScene; } }
        }
 
#endregion
 
#region Public API And Properties
 
        [Inject]
        public LoginController(Settings settings,
                               SceneLoader sceneLoader,
                               BackendService backendService,
                               MelveviaService melveviaService,
                               ICountryDetector countryDetector,
                               PlayerController playerController,
                               NotAuthorizedSignal melveviaNotAuthorizedSignal,
                               AuthorizationErrorSignal galnoRexNotAuthorizedSignal,
                               LoggedInSignal.Trigger loggedInTrigger,
                               LoggedOutSignal.Trigger loggedOutTrigger,
                               ICurrentLanguage languagePreference)
        {
            _loginScene = settings.LoginScene;
            _sceneLoader = sceneLoader;
            _backendService = backendService;
            _melveviaService = melveviaService;
            _countryDetector = countryDetector;
            _playerController = playerController;
 
            _melveviaNotAuthorizedSignal = melveviaNotAuthorizedSignal;
            _melveviaNotAuthorizedSignal.Event += HandleMelveviaAuthError;
 
            _galnoRexNotAuthorizedSignal = galnoRexNotAuthorizedSignal;
            _galnoRexNotAuthorizedSignal.Event += HandleGalnoRexAuthError;
 
            _loggedInTrigger = loggedInTrigger;
            _loggedOutTrigger = loggedOutTrigger;
            _languagePreference = languagePreference;
        }
 
        public void Dispose()
        {
            _melveviaNotAuthorizedSignal.Event -= HandleMelveviaAuthError;
            _galnoRexNotAuthorizedSignal.Event -= HandleGalnoRexAuthError;
        }
 
        /// <summary>
        /// Begin login.
        /// May result in a new user cancelling login and changing scene.
        /// </summary>
        public IPromise Login()
        {
            // Only one login runs at a time; repeat calls return the same pending promise until
            // Logout clears it.
            if (_loggedInPromise == null)
            {
                _loggedInPromise = CreateLoggedInPromise();
                StartLoginChain().Done();
            }
            return _loggedInPromise;
        }
 
        public IPromise Logout(bool clearCachedTokens = true)
        {
            if (_melveviaLoggedInPromise != null && _melveviaLoggedInPromise.CurState == PromiseState.Pending)
            {
                // Rejects a pending melvevia wait so its chain stops before the promise is
                // discarded.
                _melveviaLoggedInPromise.Reject(new GalnoRexException("Cancelled Melvevia login from logout!"));
            }
            _loggedInPromise = null;
            _melveviaLoggedInPromise = null;
            if (clearCachedTokens)
            {
                _backendService.ForgetTokens();
                _melveviaService.ForgetTokens();
            }
            _loggedOutTrigger.Fire();
            // Logout always starts a fresh login straight away, which may load the login scene.
            return Login();
        }
 
        /// <summary>
        /// Registration Step 1: First, we request a new uuid, and use that to autogenerate everything else.
        /// We log you in as a new user after this step to generate a session.
        /// </summary>
        [Obsolete]
        public void SkipRegistration()
        {
            var uuid = _backendService.GetAnonymousUuid();
            _backendService.AuthenticateAnonymous(uuid).Done(token =>
            {
                ResolveMelveviaLoggedIn(uuid, MelveviaVerifyMode.Anonymous);
            });
        }
 
        /// <summary>
        /// Registration Step 2: Ask melvevia to claim a name and get the master token which allows us to
        /// update_profile and update_password
        /// Note: NotAuthorizedSignal on error will bubble to our handler and cause login to restart
        /// </summary>
        public IPromise ClaimUserName(RegistrationRequest registrationRequest)
        {
            // Skips re-registration only when the current melvevia token belongs to the same
            // username and already grants both create-profile and update-password.
            if (!string.IsNullOrEmpty(_melveviaService.Username) && _melveviaService.HasToken &&
                _melveviaService.Username == registrationRequest.Username &&
                MelveviaUtils.IsCreateProfileToken(_melveviaService.Token, "magiswords") &&
                MelveviaUtils.IsUpdatePasswordToken(_melveviaService.Token, "magiswords"))
            {
                // Assuming we're using the same melvevia session, we can skip calling master_login.
                return Promise.Resolved();
            }
 
            // A random password is used at first; FinishRegisterRequest replaces it with the
            // user's own. A failure is logged and the returned promise rejected.
            var claimed = _melveviaService.Register(registrationRequest.Username, GetTempRandomPassword())
                                 .Then(t => Promise.Resolved());
            claimed.Catch(HandleLoginException);
            return claimed;
        }
 
        /// <summary>
        /// Registration Step 3: Update the password and the profile, then exchange
        /// the resulting melvevia token for a session token.
        /// </summary>
        public void FinishRegisterRequest(RegistrationRequest registrationRequest)
        {
            // The order matters: the password is set before the profile, and the country is needed
            // to pick the legal documents for the profile.
            _melveviaService.UpdatePassword(registrationRequest.Username, registrationRequest.Password)
                .Then(() => _countryDetector.DetectCountry())
                .Then(countryCode => CreateProfile(registrationRequest.Email, countryCode))
                .Then(melveviaToken => _backendService.AuthenticateFromMelvevia(melveviaToken))
                .Done(r =>
                {
                    ResolveMelveviaLoggedIn(_melveviaService.Token, MelveviaVerifyMode.Registered);
                }, HandleLoginException);
        }
 
        private IPromise<string> CreateProfile(string email, string countryCode)
        {
            return _coppaMailController.GetRequiredLegalDoc(countryCode)
                .Then(vos => _melveviaService.CreateProfile(email, countryCode, _languagePreference.PreferredLanguageCode, vos));
        }
 
        /// <summary>
        /// Login Step:
        /// </summary>
        public void ExecuteLoginRequest(LoginRequest loginRequest)
        {
            _melveviaService.Login(loginRequest.Username, loginRequest.Pin)
                .Done(token => ResolveMelveviaLoggedIn(token, MelveviaVerifyMode.Registered), HandleLoginException);
        }
 
        /// <summary>
        /// Filter by valid email syntax
        /// </summary>
        public bool IsValidEmail(string email)
        {
            return !string.IsNullOrEmpty(email) && System.Text.RegularExpressions.Regex.IsMatch(
                email,
                "^([\\w\\.\\+\\-]+)@([\\w\\-]+)((\\.(\\w){2,})+)$");
        }
 
        /// <summary>
        /// Filter by valid username syntax
        /// </summary>
        public bool IsValidUserName(string username)
        {
            // Requires at least four letters, digits or underscores.
            return !string.IsNullOrEmpty(username) &&
                   System.Text.RegularExpressions.Regex.IsMatch(username, "^([\\w_]+)$") &&
                   username.Length >= 4;
        }
 
        /// <summary>
        /// Filter by valid pin syntax
        /// </summary>
        public bool IsValidPin(string pin)
        {
            // Accepts exactly four digits.
            return !string.IsNullOrEmpty(pin) && System.Text.RegularExpressions.Regex.IsMatch(pin, "^(\\d){4}$");
        }
 
        public bool IsValidToken(string text)
        {
            // Accepts exactly seven word characters. A null text throws instead of returning
            // false.
            return System.Text.RegularExpressions.Regex.IsMatch(text, "^(\\w{7})$");
        }
 
#endregion
 
#region Internal Implementation
 
        [Inject]
        private ContentManager _contentManager;
        [Inject]
        private CoppaMailController _coppaMailController;
 
        private readonly string _loginScene;
 
        private readonly SceneLoader _sceneLoader;
        private readonly BackendService _backendService;
        private readonly MelveviaService _melveviaService;
        private readonly ICountryDetector _countryDetector;
        private readonly PlayerController _playerController;
        private readonly NotAuthorizedSignal _melveviaNotAuthorizedSignal;
        private readonly AuthorizationErrorSignal _galnoRexNotAuthorizedSignal;
        private readonly LoggedInSignal.Trigger _loggedInTrigger;
        private readonly LoggedOutSignal.Trigger _loggedOutTrigger;
        private readonly ICurrentLanguage _languagePreference;
 
        private struct MelveviaToken
        {
            public string Token;
            public MelveviaVerifyMode VerifyMode;
 
            public MelveviaToken(string token, MelveviaVerifyMode verifyMode)
            {
                Token = token;
                VerifyMode = verifyMode;
            }
        }
 
        private enum MelveviaVerifyMode
        {
            Registered,
            Anonymous
        }
 
        private Promise _loggedInPromise;
        private Promise<MelveviaToken> _melveviaLoggedInPromise;
 
        /// <summary>
        /// Firing LoggedIn is tied to this promise, so listeners only see a login after content
        /// sync has finished.
        /// </summary>
        private Promise CreateLoggedInPromise()
        {
            var loggedIn = new Promise();
            loggedIn.Done(() =>
            {
                _loggedInTrigger.Fire();
            }, HandleLoginException);
            return loggedIn;
        }
 
        private IPromise StartLoginChain()
        {
            var loginChain = GetMelveviaToken()
                .Then(melveviaToken => GetGalnoRexToken(melveviaToken))
                .Then(() => _playerController.SyncPlayerState())
                .Then(() => _contentManager.SyncAllContent());
            // A failure rejects the logged-in promise and forgets it, so the next Login call starts
            // again; a chain that an auth error or a logout has started anew leaves it to the new one.
            var loggedIn = _loggedInPromise;
            var melveviaLoggedIn = _melveviaLoggedInPromise;
            loginChain.Done(loggedIn.Resolve, ex =>
            {
                if (_melveviaLoggedInPromise == melveviaLoggedIn && loggedIn.CurState == PromiseState.Pending)
                {
                    _loggedInPromise = null;
                    loggedIn.Reject(ex);
                }
            });
            return loginChain;
        }
 
        private bool IsLoginInProgress()
        {
            // True while either the melvevia step or the full login is still pending. Both promises
            // must exist.
            return _melveviaLoggedInPromise != null && _loggedInPromise != null &&
                (_melveviaLoggedInPromise.CurState == PromiseState.Pending ||
                _loggedInPromise.CurState == PromiseState.Pending);
        }
 
        /// <summary>
        /// When not logged in, the promise stays pending until the login scene calls
        /// ResolveMelveviaLoggedIn.
        /// </summary>
        private IPromise<MelveviaToken> GetMelveviaToken()
        {
            _melveviaLoggedInPromise = new Promise<MelveviaToken>();
            if (_melveviaService.IsLoggedIn)
            {
                _melveviaLoggedInPromise.Resolve(new MelveviaToken(_melveviaService.Token, MelveviaVerifyMode.Registered));
            }
            else
            {
                _sceneLoader.LoadScene(_loginScene).Done();
            }
            return _melveviaLoggedInPromise;
        }
 
        private void ResolveMelveviaLoggedIn(string token, MelveviaVerifyMode verifyMode = MelveviaVerifyMode.Registered)
        {
            // Resolving twice throws, so each melvevia promise must be resolved only once.
            _melveviaLoggedInPromise.Resolve(new MelveviaToken(token, verifyMode));
        }
 
        private IPromise GetGalnoRexToken(MelveviaToken melveviaToken)
        {
            return _backendService.AuthenticateFromMelvevia(melveviaToken.Token)
                .Then(token => Promise.Resolved());
        }
 
        private void HandleLoginException(System.Exception exception)
        {
            Debug.LogErrorFormat("Login failed: {0}", exception);
        }
 
        private void HandleAuthError()
        {
            // During login, only the backend tokens are dropped and the chain restarts. After
            // login, a full logout is done and the cached melvevia tokens are dropped too.
            if (IsLoginInProgress())
            {
                Debug.LogWarningFormat("Login auth error while login not complete");
                _backendService.ForgetTokens();
                StartLoginChain().Done();
            }
            else
            {
                Logout().Done();
            }
        }
 
        private void HandleGalnoRexAuthError(ErrorResponseVO error)
        {
            HandleAuthError();
        }
 
        private void HandleMelveviaAuthError(string message)
        {
            HandleAuthError();
        }
 
        private string GetTempRandomPassword()
        {
            // A 32-character hex string with no dashes.
            return Guid.NewGuid().ToString("N");
        }
#endregion
    }
}
