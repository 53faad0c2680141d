/*
 * Wraps a remote backend's core account, display-name, preferences and state-storage HTTP APIs
 * behind RSG promises. Each public call builds a request with CreateRequest or CreateJsonRequest,
 * sends it with ExecuteAsync, and passes the callback through Dispatcher.Invoke to HandleResponse
 * or HandleTokenResponse, which resolve or reject the promise and hand failures to the error
 * handler. The auth token, username and display name are kept in fields, persisted to PlayerPrefs,
 * and restored in the constructor. The cached user response is filled by GetUser and
 * SetMagiswordsAttributes and cleared by Register, Login and ForgetTokens. The
 * InvalidCredentialsSignal subscription made in the constructor clears the token and stays active
 * until Dispose removes it.
 */
using System;
using Melvevia.Response;
using RestSharp;
using UnityEngine;
using RSG;
using RestSharp.Serializers;
using System.Collections.Generic;
using System.Linq;
using Melvevia.Request;
using Melvevia.Signals;
using GalnoRex;
using GalnoRex.Content;
using Temple.Ext;
using UnityToolbag;

namespace Melvevia
{
    public sealed class MelveviaService : IDisposable
	{
		/// <summary>
		/// PlayerPrefs keys under which the display name, username and token survive restarts; the
		/// Restore methods read them back in the constructor.
		/// </summary>
		const string _userDisplayNameKey = "melvevia.user.displayname";
		const string _userUserNameKey = "melvevia.user.username";
		const string _userTokenKey = "melvevia.user.token";
		/// <summary>
		/// Path prefixes appended to the client's BaseUrl; each ends in a slash, so an endpoint
		/// such as "identity" becomes "/core/api/1/identity".
		/// </summary>
		const string _coreApi = "/core/api/1/";
		const string _namegenApi = "/namegen/api/1/";
		const string _preferencesApi = "/preferences/api/1/";
		const string _stateStorageApi = "/statestorage/api/1/";

		/// <summary>
		/// Public copies of the version segment that is also written into the private path prefixes
		/// above; editing one does not change the other.
		/// </summary>
		public const string CoreApiVersion = "1";
		public const string NamegenApiVersion = "1";
		public const string PreferencesApiVersion = "1";
		public const string StateStorageApiVersion = "1";

		private readonly IRestClient _client;
		private readonly MelveviaErrorHandler _errorHandler;
		private readonly ISerializer _jsonSerializer;
		private readonly InvalidCredentialsSignal _invalidCredentialsSignal;
		private readonly GenericErrorSignal _genericErrorSignal;
		/// <summary>
		/// Holds null after ForgetTokens, an empty string after HandleInvalidCredentials or a
		/// rejected restore, and otherwise the raw body of the last successful token response.
		/// </summary>
		private string _token;
		/// <summary>
		/// Sent as the X-Client-Application header on every request, in the form
		/// "productName/version" taken from Unity's Application.
		/// </summary>
		private string _clientApplicationId;
		private string _languageCode;
		private string _displayName;
		private string _userName;
		/// <summary>
		/// Stands in for a display-name response whose body did not deserialize, and is returned
		/// directly by GetDisplayName when there is no token.
		/// </summary>
		private DisplayNameResponseVO _defaultDisplayName;
		private UserResponseVO _cachedUserResponse;

		/// <summary>
		/// BaseUrl is set here before any request can be built, and _languageCode starts at the
		/// settings default until SetLocale replaces it. The event subscription keeps this instance
		/// reachable from the signal, so Dispose must be called to remove it.
		/// </summary>
		public MelveviaService(MelveviaSettings melveviaSettings, IRestClient client, ISerializer serializer, MelveviaErrorHandler errorHandler, InvalidCredentialsSignal invalidCredentialsSignal, GenericErrorSignal genericErrorSignal)
		{
            _client = client;
			_errorHandler = errorHandler;
			_client.BaseUrl = new Uri(melveviaSettings.MelveviaUrl);
			_clientApplicationId = string.Format("{0}/{1}", Application.productName, Application.version);
			_languageCode = melveviaSettings.DefaultLanguageCode;
			_jsonSerializer = serializer;
			ClearUserResponseCache();
			RestoreToken();
			RestoreUserName();
			RestoreDisplayName();
			_invalidCredentialsSignal = invalidCredentialsSignal;
			_genericErrorSignal = genericErrorSignal;
			_invalidCredentialsSignal.Event += HandleInvalidCredentials;
			// Shared by SetDisplayName and GetDisplayName, so its empty displayName is what they
			// store when the server sends no usable body.
			_defaultDisplayName = new DisplayNameResponseVO() { displayName = string.Empty };
		}

	    public bool HasToken
	    {
		    get { return !string.IsNullOrEmpty(_token); }
	    }

		public string Token
		{
			get { return _token; }
		}

		public bool IsLoggedIn
		{
			// A non-empty token is not enough. It must also pass MelveviaUtils.IsAuthToken with
			// "magiswords", the same test RestoreToken applies to a stored value.
			get { return HasToken && MelveviaUtils.IsAuthToken(_token, "magiswords"); }
		}

		public string Username
		{
			get { return _userName; }
		}

		public string Displayname
		{
			get { return _displayName; }
		}

		/// <summary>
		/// Only detaches the signal handler; the injected rest client is left to its owner.
		/// </summary>
		public void Dispose()
		{
			_invalidCredentialsSignal.Event -= HandleInvalidCredentials;
		}

		public IPromise<LocalesResponseVO.Locale> SetLocale(string languageCode)
	    {
	        // An unknown code falls back to LocalesResponseVO.FallbackLocale instead of failing,
	        // so _languageCode is set to a locale the server listed or to the fallback, never to
	        // the raw argument. A failed lookup is logged, leaves _languageCode unchanged and
	        // rejects the returned promise.
	        var promise = GetDisplayNameLocales().Then<LocalesResponseVO.Locale>(localeResponse =>
	        {
	            // Matching ignores case, so "EN" selects a listed "en". If the server lists a code
	            // twice, the first entry wins.
	            var newLocale = localeResponse.locales.FirstOrDefault(l1 => l1.locale.Equals(languageCode, StringComparison.OrdinalIgnoreCase)) ?? LocalesResponseVO.FallbackLocale;
	            _languageCode = newLocale.locale;
	            return newLocale;
	        });
	        // Catch only adds logging. The original promise is returned, so callers still see the
	        // rejection and must handle it themselves.
	        promise.Catch(LogMelveviaException);
	        return promise;
	    }

		/// <summary>
		/// Clears only the token and the user cache. The stored username and display name stay, so
		/// Username and Displayname still report the last user after logging out.
		/// </summary>
		public void ForgetTokens()
		{
			ClearUserResponseCache();
			_token = null;
			PlayerPrefs.DeleteKey(_userTokenKey);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// The username is lowercased before it is sent and before it is stored, so Login with any
		/// casing later matches. A null username throws here, before any request is made.
		/// </summary>
		public IPromise<string> Register(string username, string password)
		{
	        username = username.ToLower();
			ClearUserResponseCache();
			var promise = new Promise<string> ();
            var request = new RegisterRequest(new[] { new IdentityRequest(username, password) });

			// HandleTokenResponse stores the response body as the new token. The Then below
			// resolves the returned promise only after StoreUserName has run.
			var restRequest = CreateJsonRequest(_coreApi + "identity", request);
			_client.ExecuteAsync (restRequest, re => Dispatcher.Invoke(() => HandleTokenResponse (re, promise)));
			promise.WithName ("Register");
			return promise.Then (t => {
				StoreUserName(username);
			});
		}

		/// <summary>
		/// Forwards with null language and legal documents.
		/// </summary>
		[Obsolete("Use CreateProfile(contactEmail, countryCode, preferredLanguage, docVO)")]
		public IPromise<string> CreateProfile(string contactEmail, string countryCode)
		{
			Debug.LogWarning("You use an obsolete CreateProfile funtion, please use CreateProfile(contactEmail, countryCode, preferredLanguage)");
			return CreateProfile(contactEmail, countryCode, null, null);
		}

		/// <summary>
		/// The response goes through HandleTokenResponse, so success replaces the stored token. Any
		/// failure, including a validation error, calls ForgetTokens and logs the user out.
		/// </summary>
		public IPromise<string> CreateProfile(string contactEmail, string countryCode, string preferredLanguage, IEnumerable<RequiredLegalDocRequest> docVO)
	    {
			var promise = new Promise<string> ();
			var request = new CreateProfileRequest(contactEmail, countryCode, preferredLanguage, docVO);
			var restRequest = CreateJsonRequest (_coreApi + "user", request);
			_client.ExecuteAsync (restRequest, re => Dispatcher.Invoke(() => HandleTokenResponse (re, promise)));
			promise.WithName ("CreateProfile");
			return promise;
	    }

		/// <summary>
		/// Clears the cached user before sending. Because HandleTokenResponse forgets tokens on
		/// failure, a wrong pin also ends any existing session.
		/// </summary>
		public IPromise<string> Login(string username, string pin)
		{
	        username = username.ToLower();
			ClearUserResponseCache();
			var promise = new Promise<string>();
            var request = new IdentityRequest(username, pin);
			var restRequest = CreateJsonRequest(_coreApi + "user/login", request);
			_client.ExecuteAsync (restRequest, re => Dispatcher.Invoke(() => HandleTokenResponse (re, promise)));
			promise.WithName("Login");
			return promise.Then(t =>
			{
				StoreUserName(username);
			});
		}

		public IPromise<UserResponseVO> GetUser()
		{
			var promise = new Promise<UserResponseVO>();
			var request = CreateRequest(_coreApi + "user", Method.GET);
			_client.ExecuteAsync<UserResponseVO>(request, re => Dispatcher.Invoke(() => HandleResponse(re, promise)));
			promise.WithName("GetUser");
			// The cache is refreshed only on success; a failed call leaves the previous cached
			// user in place.
			return promise.Then(r =>
			{
				CacheUserResponse(r);
			});
		}

		/// <summary>
		/// Served from the cache when present, without a network call. The attributes therefore
		/// reflect the last GetUser or SetMagiswordsAttributes response until Register, Login or
		/// ForgetTokens clears the cache.
		/// </summary>
		public IPromise<Dictionary<string, string>> GetUserAttributes()
		{
			// The field is read once into a local, so the check and the use see the same object.
			var cachedUser = _cachedUserResponse;
			if (cachedUser != null)
			{
				return Promise<Dictionary<string, string>>.Resolved(cachedUser.userProfileResponses.magiswords.attributes);
			}
			return GetUser().Then(u => u.userProfileResponses.magiswords.attributes);
		}

		public UserResponseVO GetCachedUserResponse()
		{
			return _cachedUserResponse;
		}

		public IPromise<UserResponseVO> SetMagiswordsAttributes(Dictionary<string, string> keyValuePairs)
		{
			var promise = new Promise<UserResponseVO>();
			var request = new MagiswordsAttributesRequest(keyValuePairs);
			var restRequest = CreateJsonRequest(_coreApi + "user/attributes", request);
			_client.ExecuteAsync<UserResponseVO>(restRequest, re => Dispatcher.Invoke(() => HandleResponse(re, promise)));
			promise.WithName("SetMagiswordsAttributes");
			// The server's reply replaces the cached user, so a later GetUserAttributes sees the
			// new values without refetching.
			return promise.Then(r =>
			{
				CacheUserResponse(r);
			});
		}

		public IPromise EmailConfirm(string code)
		{
			var promise = new Promise();
			var request = new Assets.GalnoRex.Melvevia.Request.ConfirmRequest(code);
			var restRequest = CreateJsonRequest(_coreApi + "magiswords/emailconf/confirm", request);
			_client.ExecuteAsync(restRequest, re => Dispatcher.Invoke(() => HandleResponse(re, promise)));
			promise.WithName("Confirm");
			return promise;
		}

		public IPromise RegenerateConfirmationCode(string email)
		{
			var promise = new Promise();

			var restRequest = CreateJsonRequest (_coreApi + "user/email/regenerate_confirmation_code", new LostCredentialsRequest(email));
			_client.ExecuteAsync(restRequest, re => Dispatcher.Invoke(() => HandleResponse (re, promise)));
			promise.WithName("RequestNewConfirmationCode");
			return promise;
		}

		public IPromise<LegalDocsVO> GetUnacceptedLegalDocs()
		{
			var promise = new Promise<LegalDocsVO>();
			var request = CreateRequest (_coreApi + "user/unaccepted_legaldocs", Method.GET);
			_client.ExecuteAsync<LegalDocsVO>(request, re => Dispatcher.Invoke(() => HandleResponse(re, promise)));
			promise.WithName("GetUnacceptedLegalDocs");
			return promise;
		}

		public IPromise<LegalDocsVO> GetAllLegalDocs()
		{
			var promise = new Promise<LegalDocsVO>();
			var request = CreateRequest (_coreApi + "legaldocs/required", Method.GET);
			_client.ExecuteAsync<LegalDocsVO>(request, re => Dispatcher.Invoke(() => HandleResponse(re, promise)));
			promise.WithName("GetAllLegalDocs");
			return promise;
		}

		public IPromise RequestPasswordResetToken (string email)
		{
			var promise = new Promise();
			var requestObject = new LostCredentialsRequest(email);
			var request = CreateJsonRequest(_coreApi + "cn/identity/password_reset_token", requestObject);
			_client.ExecuteAsync(request, re => Dispatcher.Invoke(() => HandleResponse(re, promise)));
			promise.WithName("PasswordResetToken");
			return promise;
		}

		public IPromise RequestResendValidationCode(string email)
		{
			var promise = new Promise();
			var requestObject = new LostCredentialsRequest(email);
			var request = CreateJsonRequest(_coreApi + "magiswords/emailconf/resend", requestObject);
			_client.ExecuteAsync(request, re => Dispatcher.Invoke(() => HandleResponse(re, promise)));
			promise.WithName("ResendValidationCode");
			return promise;
		}

		/// <summary>
		/// Reverses the sense of CheckEmail: it resolves only when the address is already in use.
		/// It rejects when the address is free and also when the CheckEmail request itself fails.
		/// </summary>
		public IPromise EnsureEmailExists(string email)
		{
			return CheckEmail (email).Then (vo => {
				return vo.emailInUse ? Promise.Resolved () : Promise.Rejected (new MelveviaException("Email not in use"));
			
			});
		}

		public IPromise<EmailInUseResponseVO> CheckEmail (string email)
		{
			var promise = new Promise<EmailInUseResponseVO>();
			var requestObject = new CheckEmailAvailabilityRequest(email);
			var request = CreateJsonRequest(_coreApi + "cn/user/check_email", requestObject);
			_client.ExecuteAsync<EmailInUseResponseVO>(request, re => Dispatcher.Invoke(() => HandleResponse(re, promise)));
			promise.WithName("CheckEmail");
			return promise;
		}

		public IPromise RequestUsernames (string email)
		{
			var promise = new Promise();
			var requestObject = new LostCredentialsRequest(email);
			var request = CreateJsonRequest(_coreApi + "cn/identity/request_username", requestObject);
			_client.ExecuteAsync(request, re => Dispatcher.Invoke(() => HandleResponse(re, promise)));
			promise.WithName("PasswordResetToken");
			return promise;
		}

		public IPromise UpdatePassword(string username, string password)
		{
			var promise = new Promise();
			var request = new IdentityRequest(username, password);
			var restRequest = CreateJsonRequest(_coreApi + "identity/password", request);
			_client.ExecuteAsync(restRequest, re => Dispatcher.Invoke(() => HandleResponse(re, promise)));
			promise.WithName("Password Update");
			return promise;
		}

		/// <summary>
		/// Exchanges a password-reset token for an auth token. On a GET request, RestSharp sends
		/// the added parameter in the query string, and HandleTokenResponse stores the result as
		/// the session token.
		/// </summary>
		public IPromise<string> GetResetToken(string resetToken)
		{
			var promise = new Promise<string>();
			var request = CreateRequest(_coreApi + "identity/password_reset_token", Method.GET).AddParameter("resetToken", resetToken);
			_client.ExecuteAsync(request, re => Dispatcher.Invoke(() => HandleTokenResponse(re, promise)));
			promise.WithName("PasswordResetToken");
			return promise;
		}

		#region DisplayName API

		public IPromise<NamesVO> GetAllDisplayNames()
		{
			var promise = new Promise<NamesVO> ();
			// The language segment is filled from _languageCode when the request is built, so a
			// SetLocale still pending at that moment has no effect on this request.
			var request = CreateRequest (_namegenApi + "displayname/all/{language}/", Method.GET).AddUrlSegment ("language", _languageCode);
			_client.ExecuteAsync<NamesVO> (request, re => Dispatcher.Invoke(() => HandleResponse (re, promise)));
			promise.WithName ("GetAllDisplayNames");
			return promise;
		}

		public IPromise<DisplayNameResponseVO> SetDisplayName(List<string> names)
		{
			var promise = new Promise<DisplayNameResponseVO>();
			var requestObject = new DisplayNameRequest(names, _languageCode);
			var request = CreateJsonRequest(_namegenApi + "displayname", requestObject, Method.PUT);
			// If the body does not deserialize, the empty default is resolved. StoreDisplayName
			// then records an empty name and overwrites the previous one.
			_client.ExecuteAsync<DisplayNameResponseVO>(request, re => Dispatcher.Invoke(() => HandleResponse(re, promise, _defaultDisplayName)));
			promise.WithName("SetDisplayName");
			return promise.Then(d => {
				StoreDisplayName(d);
			});
		}

		public IPromise<DisplayNameResponseVO> GetDisplayName()
		{
			// With no token, no request is sent, and the default is returned without going through
			// StoreDisplayName, so the stored name is kept.
			if (!HasToken)
			{
				return Promise<DisplayNameResponseVO>.Resolved(_defaultDisplayName);
			}

			var promise = new Promise<DisplayNameResponseVO>();
			var request = CreateRequest(_namegenApi + "displayname", Method.GET);
			_client.ExecuteAsync<DisplayNameResponseVO>(request, re => Dispatcher.Invoke(() => HandleResponse(re, promise, _defaultDisplayName)));
			promise.WithName("GetDisplayName");
			return promise.Then(d => {
				StoreDisplayName(d);
			});
		}

		public IPromise<UniqueDisplayNameResponseVO> GetUniqueDisplayName() {
			var promise = new Promise<UniqueDisplayNameResponseVO>();
			var request = CreateRequest(_namegenApi + "displayname/unique/{language}", Method.GET).AddUrlSegment("language", _languageCode);
			_client.ExecuteAsync<UniqueDisplayNameResponseVO>(request, re => Dispatcher.Invoke(() => HandleResponse(re, promise)));
			promise.WithName("GetUniqueDisplayName");
			return promise;
		}

		public IPromise<LocalesResponseVO> GetDisplayNameLocales() {
			var promise = new Promise<LocalesResponseVO>();
			var request = CreateRequest(_namegenApi + "displayname/namelocales", Method.GET);
			_client.ExecuteAsync<LocalesResponseVO>(request, re => Dispatcher.Invoke(() => HandleResponse(re, promise)));
			promise.WithName("GetDisplayNameLocales");
			return promise;
		}

		#endregion

		#region Preferences API

		/// <summary>
		/// The preferences and state calls below give their promises no name, unlike the account
		/// calls.
		/// </summary>
		public IPromise<AllPreferencesResponseVO> GetAllPreferences()
		{
			var promise = new Promise<AllPreferencesResponseVO>();
			var request = CreateRequest(_preferencesApi + "preferences", Method.GET);
			_client.ExecuteAsync<AllPreferencesResponseVO>(request, re => Dispatcher.Invoke(() => HandleResponse(re, promise)));
			return promise;
		}

		public IPromise PutAllPreferences(Dictionary<string, IList<string>> allPreferences)
		{
			var promise = new Promise();
			var requestObject = new AllPreferencesRequest(allPreferences);
			var request = CreateJsonRequest(_preferencesApi + "preferences", requestObject, Method.PUT);
			_client.ExecuteAsync(request, re => Dispatcher.Invoke(() => HandleResponse(re, promise)));
			return promise;
		}

		public IPromise<AllPreferencesResponseVO> GetPreferences(string collection)
		{
			var promise = new Promise<AllPreferencesResponseVO>();
			var request =
				CreateRequest(_preferencesApi + "preferences/{collection}", Method.GET)
					.AddUrlSegment("collection", collection);
			_client.ExecuteAsync<AllPreferencesResponseVO>(request, re => Dispatcher.Invoke(() => HandleResponse(re, promise)));
			return promise;
		}

		public IPromise<AllPreferencesResponseVO> PutPreferences(string collection, IList<string> selection)
		{
			var promise = new Promise<AllPreferencesResponseVO>();
			var requestObject = new PreferencesCollectionRequest(selection);
			var request = CreateJsonRequest(_preferencesApi + "preferences/{collection}", requestObject, Method.PUT)
				.AddUrlSegment("collection", collection);
			_client.ExecuteAsync<AllPreferencesResponseVO>(request, re => Dispatcher.Invoke(() => HandleResponse(re, promise)));
			return promise;
		}

		/// <summary>
		/// Sends no body; both the collection and the item travel only as URL segments.
		/// </summary>
		public IPromise<PreferencesCollectionResponseVO> PutPreferenceItem(string collection, string item)
		{
			var promise = new Promise<PreferencesCollectionResponseVO>();
			var request = CreateRequest(_preferencesApi + "preferences/{collection}/{item}", Method.PUT)
				.AddUrlSegment("collection", collection)
				.AddUrlSegment("item", item);

			_client.ExecuteAsync<PreferencesCollectionResponseVO>(request, re => Dispatcher.Invoke(() => HandleResponse(re, promise)));
			return promise;
		}

		public IPromise<PreferencesCollectionResponseVO> DeletePreferenceItem(string collection, string item)
		{
			var promise = new Promise<PreferencesCollectionResponseVO>();
			var request = CreateRequest(_preferencesApi + "preferences/{collection}/{item}", Method.DELETE)
				.AddUrlSegment("collection", collection)
				.AddUrlSegment("item", item);

			_client.ExecuteAsync<PreferencesCollectionResponseVO>(request, re => Dispatcher.Invoke(() => HandleResponse(re, promise)));
			return promise;
		}

		#endregion

		#region State Storage API

		/// <summary>
		/// The class and new() constraints let RestSharp construct T when deserializing and let
		/// HandleResponse use null as its fallback. A success with no parsable body resolves with
		/// null.
		/// </summary>
		public IPromise<T> GetState<T>() where T : class, new()
		{
			var promise = new Promise<T>();
			var request = CreateRequest(_stateStorageApi + "state", Method.GET);
			_client.ExecuteAsync<T>(request, re => Dispatcher.Invoke(() => HandleResponse(re, promise)));
			return promise;
		}

		public IPromise<T> PutState<T>(T state) where T : class, new()
		{
			var promise = new Promise<T>();
			// The state object itself is serialized as the JSON body, and the server's reply is
			// deserialized back into a new T.
			var request = CreateJsonRequest(_stateStorageApi + "state", state, Method.PUT);
			_client.ExecuteAsync<T>(request, re => Dispatcher.Invoke(() => HandleResponse(re, promise)));
			return promise;
		}

		public IPromise DeleteState()
		{
			var promise = new Promise();
			var request = CreateRequest(_stateStorageApi + "state", Method.DELETE);
			_client.ExecuteAsync(request, re => Dispatcher.Invoke(() => HandleResponse(re, promise)));
			return promise;
		}

		#endregion

		/// <summary>
		/// Defaults to POST. The serializer is assigned before AddJsonBody so the body is written
		/// with the injected serializer rather than RestSharp's own.
		/// </summary>
		private IRestRequest CreateJsonRequest<T>(string endpoint, T jsonBody, Method method = Method.POST)
		{
			var req = CreateRequest(endpoint, method);
			req.JsonSerializer = _jsonSerializer;
			req.AddJsonBody(jsonBody);

			return req;
		}

		private IRestRequest CreateRequest(string endpoint, Method method = Method.POST)
		{
			var req = new RestRequest(endpoint, method);
			// Content-Type is set on every request, including GETs and DELETEs that carry no body.
			req.AddHeader("Content-Type", "application/json");
			req.AddHeader("X-Client-Application", _clientApplicationId);

			// No token, null or the empty string left by RestoreToken or HandleInvalidCredentials,
			// sends no Authorization header.
			if (!string.IsNullOrEmpty(_token))
			{
				req.AddHeader("Authorization", _token);
			}

			return req;
		}

		/// <summary>
		/// The token is the raw response content, unparsed. Only the status is logged here, so the
		/// token never reaches the log. Failure clears the stored token before the error handler
		/// runs.
		/// </summary>
		private void HandleTokenResponse(IRestResponse response, IPendingPromise<string> pendingPromise)
		{
			Debug.LogFormat("[MELVEVIA]\tTOKEN({0}, {1})", response.StatusCode, response.ResponseStatus);
			if (response.ResponseStatus == ResponseStatus.Completed
				&& BackendUtils.IsSuccessStatus(response.StatusCode)
			)
			{
				StoreToken(response.Content);
				pendingPromise.Resolve(response.Content);
			}
			else
			{
				ForgetTokens();
				_errorHandler.HandleError (response);
				pendingPromise.Reject(new MelveviaException(response.ErrorMessage));
			}
		}

		/// <summary>
		/// Success needs both a completed transport and a success status. A success whose body
		/// fails to deserialize resolves with fallbackData, which is null unless a caller passes
		/// one, as the display-name calls do.
		/// </summary>
		private void HandleResponse<T>(IRestResponse<T> response, IPendingPromise<T> pendingPromise, T fallbackData = null) where T : class
		{
			// Content is shortened with MaxLength(150). LoggableParameters drops headers and
			// bodies, so the Authorization header and request bodies such as passwords stay out of
			// the log.
			Debug.LogFormat("[MELVEVIA]\tMELVEVIA({0})\ncontent: {1}\nparams: {2}", response.StatusCode, response.Content.MaxLength(150), LoggableParameters(response.Request.Parameters).ToFormattedList());
			if (response.ResponseStatus == ResponseStatus.Completed
				&& BackendUtils.IsSuccessStatus(response.StatusCode)
			)
			{
				pendingPromise.Resolve(response.Data ?? fallbackData);
			}
			else
			{
				_errorHandler.HandleError (response);
				pendingPromise.Reject(new MelveviaException(response.ErrorMessage));
			}
		}

		/// <summary>
		/// Used by calls whose promise carries no value; any body on a successful response is
		/// ignored.
		/// </summary>
		private void HandleResponse(IRestResponse response, IPendingPromise pendingPromise)
		{
			Debug.LogFormat(
				"[MELVEVIA]\tMELVEVIA({0})\ncontent: {1}\nparams: {2}",
				response.StatusCode,
				response.Content.MaxLength(150),
				LoggableParameters(response.Request.Parameters).ToFormattedList()
			);
			if (response.ResponseStatus == ResponseStatus.Completed
				&& BackendUtils.IsSuccessStatus(response.StatusCode)
			)
			{
				pendingPromise.Resolve();
			}
			else
			{
				_errorHandler.HandleError (response);
				pendingPromise.Reject(new MelveviaException(response.ErrorMessage));
			}
		}

		private static List<Parameter> LoggableParameters(IEnumerable<Parameter> parameters)
		{
			return parameters
				.Where(p => p.Type != ParameterType.HttpHeader && p.Type != ParameterType.RequestBody)
				.ToList();
		}

		/// <summary>
		/// Sets the token to empty rather than null and deletes the key without calling
		/// PlayerPrefs.Save. It leaves the username, display name and user cache untouched.
		/// </summary>
		private void HandleInvalidCredentials(string message)
		{
			Debug.LogWarningFormat("Invalid credentials, clearing stored credentials {0}", message);
			_token = string.Empty;
			PlayerPrefs.DeleteKey(_userTokenKey);
		}

		private void ClearUserResponseCache()
		{
			_cachedUserResponse = null;
		}

		private void CacheUserResponse(UserResponseVO userResponse)
		{
			_cachedUserResponse = userResponse;
		}

		private void StoreUserName(string userName)
		{
			_userName = userName;
			PlayerPrefs.SetString(_userUserNameKey, userName);
		}

		private void RestoreUserName()
		{
			_userName = PlayerPrefs.GetString(_userUserNameKey, string.Empty);
		}

		private void StoreDisplayName(DisplayNameResponseVO displayNameResponse)
		{
			// A null response keeps the current name instead of clearing it.
			if (displayNameResponse == null)
			{
				return;
			}
			StoreDisplayName(displayNameResponse.displayName);
		}
		
		private void StoreDisplayName(string displayName)
		{
			_displayName = displayName;
			PlayerPrefs.SetString(_userDisplayNameKey, displayName);
		}

		private void RestoreDisplayName()
		{
			_displayName = PlayerPrefs.GetString(_userDisplayNameKey, string.Empty);
		}

		private void StoreToken(string token)
		{
			_token = token;
			PlayerPrefs.SetString(_userTokenKey, _token);
		}

		private void RestoreToken()
		{
			var token = PlayerPrefs.GetString(_userTokenKey, string.Empty);
			// A stored value that fails the auth-token check is treated as no token in memory, but
			// its PlayerPrefs key is left as it is.
			_token = MelveviaUtils.IsAuthToken(token, "magiswords") ? token : string.Empty;
		}

		/// <summary>
		/// Attached by SetLocale to log a failed locale lookup through Unity's error log.
		/// </summary>
		void LogMelveviaException(Exception exception) {
			Debug.LogErrorFormat("[MELVEVIA]\t{0}", exception);
		}
	}
}
