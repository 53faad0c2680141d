/*
 * Sends the game's requests to the GalnoRex backend through an injected RestSharp client and turns
 * the replies into RSG promises. The constructor points the client at the settings' API path and
 * restores any saved auth token from PlayerPrefs; Initialize then downloads the backend config and
 * moves the client to the config's API URL, so requests sent before it resolves use the settings
 * path. The command methods build a POST to the players/me resource with a command parameter and
 * run it through ExecuteEventRequest, which hands the reply's events to the response handler. Each
 * reply comes back on a worker thread, is moved onto the main thread and is resolved or rejected
 * in HandleResponse. The auth token and the country code are shared state: sign-in and
 * SetCountryCode set them, and BuildRequest reads them into the headers of each later request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Content;
using Common.Download;
using Common.Json;
using GalnoRex.Content;
using GalnoRex.Signals;
using RestSharp;
using RSG;
using UnityEngine;
using UnityToolbag;
using Zenject;

/// <summary>
/// API URL:
/// http://[backend-entrypoint]/api/v1/[path]
/// </summary>
namespace GalnoRex
{
    public sealed class BackendService
    {
        /// <summary>
        /// PlayerPrefs keys. ForgetTokens deletes both keys, so the next sign-in and the next
        /// anonymous UUID start fresh.
        /// </summary>
        private const string _userAuthTokenKey = "galnorex.auth.token";
        private const string _userAnonymousUuid = "galnorex.auth.anonymousUuid";

        private const string _api = "/api/v1/";
        public const string ApiVersion = "v1";

        /// <summary>
        /// Sent as X-Country-Code until SetCountryCode replaces it; GetCountryCode does not change
        /// it.
        /// </summary>
        private string _countryCode = "US";

        /// <summary>
        /// The base URL of this client is set twice: from settings here and from the downloaded
        /// config in Initialize.
        /// </summary>
        private readonly IRestClient _client;
        private readonly Uri _backendConfigUri;
        private readonly IFileDownloader _fileDownloader;
        private readonly BackendEventResponseHandler _responseHandler;
        private readonly BackendErrorHandler _backendErrorHandler;
        private readonly NetworkErrorSignal.Trigger _networkErrorTrigger;
        private readonly StoryCreatedEventSignal.Trigger _storyCreatedTrigger;

        private BackendConfig _backendConfig;
        /// <summary>
        /// Shared by every GetBackendConfig caller while the download is pending or has succeeded;
        /// reset to null when it fails.
        /// </summary>
        private IPromise<BackendConfig> _backendConfigPromise;
        private string _userAuthToken;
        private string _clientApplicationId;
        private IJsonDeserializer _jsonDeserializer;

        /// <summary>
        /// The injected IRestClient is the one bound only for BackendService, so the BaseUrl
        /// changes below stay on this client.
        /// </summary>
        [Inject]
        public BackendService(BackendEventResponseHandler responseHandler, 
            BackendErrorHandler backendErrorHandler, 
            BackendSettings settings, 
            IRestClient restClient,
            IFileDownloader fileDownloader,
            NetworkErrorSignal.Trigger networkErrorTrigger,
            StoryCreatedEventSignal.Trigger storyCreatedTrigger,
            IJsonDeserializer jsonDeserializer)
        {
            _responseHandler = responseHandler;
            _backendErrorHandler = backendErrorHandler;
            _client = restClient;
            _client.BaseUrl = new Uri(settings.ApiBasePath);
            _fileDownloader = fileDownloader;
            _networkErrorTrigger = networkErrorTrigger;
            _storyCreatedTrigger = storyCreatedTrigger;
            _backendConfigUri = settings.BackendConfigUri;
            // Built as product name and version joined by a slash, for example "Game" and "1.2"
            // give "Game/1.2", and sent with every request from BuildRequest.
            _clientApplicationId = String.Format("{0}/{1}", Application.productName, Application.version);
            _jsonDeserializer = jsonDeserializer;

            // Runs last, so a token saved by an earlier session is in place before any request is
            // built.
            RestoreToken();
        }

        public bool HasAuthToken
        {
            // RestoreToken stores an empty string when nothing was saved, so this is false both
            // then and after ForgetTokens sets null.
            get { return !string.IsNullOrEmpty(_userAuthToken); }
        }

        public string AuthToken
        {
            get { return _userAuthToken; }
        }

        /// <summary>
        /// The country sent as X-Country-Code.
        /// </summary>
        public string CountryCode
        {
            get { return _countryCode; }
        }

        /// <summary>
        /// The first Then assigns the new base URL and passes it on; the second drops it, so
        /// callers only learn whether the config download and URL switch succeeded.
        /// </summary>
        public IPromise Initialize()
        {
            return GetBackendConfig()
                .Then(cfg => _client.BaseUrl = new Uri(cfg.Urls.base_url_api))
                .Then(cfg => Promise.Resolved());
        }

        /// <summary>
        /// Clears the in-memory token and both saved keys, and saves PlayerPrefs at once; later
        /// requests carry no X-Auth-Token header.
        /// </summary>
        public void ForgetTokens()
        {
            _userAuthToken = null;
            PlayerPrefs.DeleteKey(_userAuthTokenKey);
            PlayerPrefs.DeleteKey(_userAnonymousUuid);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// A saved token short-circuits the request and resolves at once with that token, without
        /// contacting the server.
        /// </summary>
        [Obsolete] public IPromise<string> AuthenticateAnonymous(string uuid)
        {
            if (PlayerPrefs.HasKey(_userAuthTokenKey))
            {
                _userAuthToken = PlayerPrefs.GetString(_userAuthTokenKey);
                return Promise<string>.Resolved(_userAuthToken);
            }

            var request = BuildRequest("/api/v1/auth/authenticate/anonymous")
                .AddParameter("uuid", uuid);

            var promise = ExecuteRequest<AuthResponseVO>(request)
                .WithName("AuthenticateAnonymous")
                .Then(response =>
                {
                    // Server events from the sign-in reply are handled before the token is stored
                    // and returned.
                    _responseHandler.HandleEvents(response.events);
                    StoreToken(response.token);
                    return _userAuthToken;
                });

            // The failure is logged on a branch of its own, so callers still get the rejection.
            promise.Catch(ex => Debug.LogErrorFormat("Exception while authenticating: {0}", ex)).Done();
            return promise;
        }

        /// <summary>
        /// Sends the UUID and Melvevia token and only reports success or failure; the reply value
        /// is dropped and no token is stored.
        /// </summary>
        public IPromise Verify(string uuid, string melveviaAuthToken)
        {
            var request = BuildRequest("/api/v1/auth/verify")
                .AddParameter("uuid", uuid)
                .AddParameter("melveviaAuthToken", melveviaAuthToken);

            var promise = ExecuteRequest<string>(request)
                .WithName("AuthenticateAnonymous")
                .Then(r => Promise.Resolved());

            // The logged parameter list passes through WithoutSecrets, so the auth header and the
            // Melvevia token never reach the log.
            promise.Catch(ex => Debug.LogErrorFormat("Exception while authenticating: {0}\n\n{1}", ex, BackendUtils.ToFormattedList(WithoutSecrets(request.Parameters)))).Done();
            return promise;
        }

        public IPromise<string> AuthenticateFromMelvevia(string melveviaAuthToken)
        {
            // If a token is already stored, the given Melvevia token is not checked. ForgetTokens
            // must run first to sign in as a different identity.
            if (PlayerPrefs.HasKey(_userAuthTokenKey))
            {
                _userAuthToken = PlayerPrefs.GetString(_userAuthTokenKey);
                return Promise<string>.Resolved(_userAuthToken);
            }

            var request = BuildRequest("/api/v1/auth/authenticate/melvevia")
                .AddParameter("melveviaAuthToken", melveviaAuthToken);

            // On success the new token goes to memory and PlayerPrefs through StoreToken, and the
            // promise resolves with that token.
            var promise = ExecuteRequest<AuthResponseVO>(request)
                .WithName("AuthenticateFromMelvevia")
                .Then(response =>
                {
                    _responseHandler.HandleEvents(response.events);
                    StoreToken(response.token);
                    return _userAuthToken;
                });

            promise.Catch(ex => Debug.LogErrorFormat("Exception while authenticating: {0}", ex)).Done();
            return promise;
        }

        public string GetAnonymousUuid()
        {
            // A new GUID is made on each call, but it is only used when no UUID is saved; writing
            // the value back keeps later calls returning the same one.
            var uuid = PlayerPrefs.GetString(_userAnonymousUuid, Guid.NewGuid().ToString());
            PlayerPrefs.SetString(_userAnonymousUuid, uuid);
            return uuid;
        }

        public IPromise<MeResponseVO> Me()
        {
            // A GET that goes through BuildRequest, so it carries the client, country and auth
            // headers.
            var request = BuildRequest("/api/v1/players/me", Method.GET);

            return ExecuteRequest<MeResponseVO>(request);
        }

        public IPromise<BackendConfig> GetBackendConfig()
        {
            // The download happens only once. Later calls get the same promise; a failed download
            // or parse is logged and forgotten, so the next call downloads again.
            if (_backendConfigPromise == null)
            {
                var promise = _fileDownloader.Fetch(_backendConfigUri, true)
                    .Then(www =>
                    {
                        var backendConfigJson = _jsonDeserializer.Deserialize<BackendConfigVO>(www.Text);
                        _backendConfig = new BackendConfig(backendConfigJson);
                        return _backendConfig;
                    });
                // The promise is stored before Catch is attached, so callers that arrive while the
                // download runs share this one request.
                _backendConfigPromise = promise;
                promise.Catch(ex =>
                {
                    Debug.LogErrorFormat("Error while downloading or deserializing backend config: {0}", ex);
                    _backendConfigPromise = null;
                });
                return promise;
            }

            return _backendConfigPromise;
        }

        public IPromise<BackendConfigVO.CountryConfig> GetCountryConfig(string countryCode)
        {
            // Waits for the config download, then looks the country up in the config that the
            // download stored in _backendConfig.
            return GetBackendConfig().Then(config => _backendConfig.GetCountryConfig(countryCode));
        }

        public IPromise<string> GetCountryCode(string fallback = "US")
        {
            var promise = new Promise<string>();
            // Built directly rather than through BuildRequest, so this request carries no client,
            // country or auth headers.
            var request = new RestRequest("/api/v1/information/country-code", Method.GET);

            Debug.Log(_client.BaseUrl + request.Resource);
            // The reply arrives on a RestSharp worker thread; Dispatcher moves the handling onto
            // Unity's main thread before the promise resolves.
            _client.ExecuteAsync<ResponseVO<string>>(request, r =>
            {
                Dispatcher.InvokeAsync(() =>
                {
                    // The promise never rejects: a non-200 status, a failed request or an unparsed
                    // body all resolve with the fallback, "US" by default.
                    var hasCode = r.StatusCode == System.Net.HttpStatusCode.OK && r.Data != null;
                    promise.Resolve(hasCode ? r.Data.data : fallback);
                });
            });
            return promise;
        }

        public void SetCountryCode(string countryCode)
        {
            // Stored in upper case, for example "de" becomes "DE"; it only affects requests built
            // after this call.
            _countryCode = countryCode.ToUpperInvariant();
        }

        #region Combined Commands

        /// <summary>
        /// The command methods below share one pattern: BuildCommandRequest adds the command name,
        /// further parameters follow, and ExecuteEventRequest sends it and handles the reply's
        /// events.
        /// </summary>
        public IPromise<EventsResponseVO> ClearNewSwords()
        {
            var request = BuildCommandRequest("clear-new-swords");
            return ExecuteEventRequest(request);
        }

        public IPromise<EventsResponseVO> StoryCreate(uint storyId, params uint[] swordIds)
        {
            // Ids are joined with semicolons for the signal, for example ids 3 and 7 give "3;7",
            // and the request below sends the same list as "3,7".
            var swords = string.Join(";", swordIds.Select(id => id.ToString()).ToArray());
            // The signal fires before the request is sent, so listeners hear of the combination
            // whatever the server later answers.
            _storyCreatedTrigger.Fire(new EventsResponseVO.Event.StoryCombinationData
            {
                storyId = storyId,
                combination = swords
            });
            var request = BuildCommandRequest("story-create")
                          .AddParameter("storyId", storyId)
                          .AddParameter("swordIds", swords.Replace(';', ','));
            return ExecuteEventRequest(request).WithName("StoryCreate");
        }

        public IPromise<EventsResponseVO> EpisodeIdentify(uint episodeId)
        {
            var request = BuildCommandRequest("episode-identify")
                .AddParameter("episodeId", episodeId);
            return ExecuteEventRequest(request).WithName("EpisodeIdentify");
        }

        public IPromise<EventsResponseVO> SwordExternalUnlock(uint swordId)
        {
            var request = BuildCommandRequest("sword-external-unlock")
                .AddParameter("swordId", swordId);
            return ExecuteEventRequest(request).WithName("SwordExternalUnlock");
        }

        public IPromise<EventsResponseVO> CharacterMeet(uint characterId)
        {
            var request = BuildCommandRequest("character-meet")
                .AddParameter("characterId", characterId);
            return ExecuteEventRequest(request).WithName("CharacterMeet");
        }

        public IPromise<EventsResponseVO> CharacterVideoWatch(uint characterVideoId)
        {
            var request = BuildCommandRequest("character-video-watch")
                .AddParameter("characterVideoId", characterVideoId);
            return ExecuteEventRequest(request).WithName("CharacterVideoWatch");
        }

        public IPromise<EventsResponseVO> MapLocationVisit(uint mapLocationId)
        {
            var request = BuildCommandRequest("map-location-visit")
                .AddParameter("mapLocationId", mapLocationId);
            return ExecuteEventRequest(request).WithName("MapLocationVisit");
        }

        public IPromise<EventsResponseVO> UnlockTrophy(uint trophyId)
        {
            var request = BuildCommandRequest("unlock-trophy")
                .AddParameter("trophyId", trophyId);
            return ExecuteEventRequest(request).WithName("UnlockTrophy");
        }

        public IPromise<EventsResponseVO> UnlockAchievement(uint achievementId)
        {
            var request = BuildCommandRequest("unlock-achievement")
                .AddParameter("achievementId", achievementId);
            return ExecuteEventRequest(request).WithName("UnlockAchievement");
        }

        public IPromise<EventsResponseVO> GetCreditsFromAd(int credits)
        {
            var request = BuildCommandRequest("get-credits-from-ad")
                .AddParameter("credits", credits);
            return ExecuteEventRequest(request).WithName("GetCreditsFromAd");
        }

        public IPromise<EventsResponseVO> GetSwordFromAd(uint swordId)
        {
            var request = BuildCommandRequest("get-sword-from-ad")
                .AddParameter("sword", swordId);
            return ExecuteEventRequest(request).WithName("GetSwordFromAd");
        }

        public IPromise<EventsResponseVO> GetRewardCollectionUpgradeFromAd(int level)
        {
            var request = BuildCommandRequest("get-reward-collection-upgrade-from-ad")
                .AddParameter("level", level);
            return ExecuteEventRequest(request).WithName("GetRewardCollectionUpgradeFromAd");
        }

        public IPromise<EventsResponseVO> JobStart(uint jobId)
        {
            var request = BuildCommandRequest("job-start")
                .AddParameter("jobId", jobId);
            // The job id is part of the promise name, unlike most other commands.
            return ExecuteEventRequest(request).WithName("JobStart " + jobId);
        }

        public IPromise<EventsResponseVO> JobCompleteTask(uint jobId, int task)
        {
            var request = BuildCommandRequest("job-complete-task")
                .AddParameter("jobId", jobId)
                .AddParameter("taskNr", task);
            return ExecuteEventRequest(request).WithName("JobCompleteTask");
        }

        public IPromise<EventsResponseVO> JobComplete(uint jobId)
        {
            var request = BuildCommandRequest("job-complete")
                .AddParameter("jobId", jobId);
            return ExecuteEventRequest(request).WithName("JobComplete " + jobId);
        }

        public IPromise<EventsResponseVO> JobStop(uint jobId)
        {
            var request = BuildCommandRequest("job-stop")
                .AddParameter("jobId", jobId);
            return ExecuteEventRequest(request).WithName("JobStop " + jobId);
        }

        public IPromise<EventsResponseVO> TimeGameStart(uint timeGameId, params Sword[] swords)
        {
            // Sword ids are joined with commas, for example swords 4 and 9 give "4,9"; an empty
            // list sends an empty string.
            var request = BuildCommandRequest("time-game-start")
                .AddParameter("timeGameId", timeGameId)
                .AddParameter("swordIds", string.Join(",",
                    swords.Select(sword => sword.Id.ToString()).ToArray()));
            return ExecuteEventRequest(request).WithName("TimeGameStart " + timeGameId);
        }

        public IPromise<EventsResponseVO> TimeGameComplete(uint timeGameId)
        {
            var request = BuildCommandRequest("time-game-complete")
                .AddParameter("timeGameId", timeGameId);
            return ExecuteEventRequest(request).WithName("TimeGameComplete");
        }

        public IPromise<EventsResponseVO> TimeGameStop(uint timeGameId)
        {
            var request = BuildCommandRequest("time-game-stop")
                .AddParameter("timeGameId", timeGameId);
            return ExecuteEventRequest(request).WithName("TimeGameStop");
        }

        public IPromise<EventsResponseVO> TimeGameShortenWithAd(uint timeGameId)
        {
            var request = BuildCommandRequest("time-game-shorten-with-ad")
                .AddParameter("timeGameId", timeGameId);
            return ExecuteEventRequest(request).WithName("TimeGameShortenWithAd");
        }

        public IPromise<EventsResponseVO> TimeGameShortenWithCredits(uint timeGameId)
        {
            var request = BuildCommandRequest("time-game-shorten-with-credits")
                .AddParameter("timeGameId", timeGameId);
            return ExecuteEventRequest(request).WithName("TimeGameShortenWithCredits");
        }

        public IPromise<EventsResponseVO> CommunityGameStart(uint communityGameId, int score)
        {
            var request = BuildCommandRequest("community-game-start")
                .AddParameter("communityGameId", communityGameId)
                .AddParameter("score", score);
            return ExecuteEventRequest(request).WithName("CommunityGameStart");
        }

        public IPromise<EventsResponseVO> CommunityGameComplete(uint communityGameId)
        {
            var request = BuildCommandRequest("community-game-complete")
                .AddParameter("communityGameId", communityGameId);
            return ExecuteEventRequest(request).WithName("CommunityGameComplete");
        }

        public IPromise<EventsResponseVO> CommunityGameShortenWithAd(uint communityGameId)
        {
            var request = BuildCommandRequest("community-game-shorten-with-ad")
                .AddParameter("communityGameId", communityGameId);
            return ExecuteEventRequest(request).WithName("CommunityGameShortenWithAd");
        }

        public IPromise<EventsResponseVO> CommunityGameShortenWithCredits(uint communityGameId)
        {
            var request = BuildCommandRequest("community-game-shorten-with-credits")
                .AddParameter("communityGameId", communityGameId);
            return ExecuteEventRequest(request).WithName("CommunityGameShortenWithCredits");
        }

        public IPromise<EventsResponseVO> DailyRewardGet(uint dailyRewardId, int slot)
        {
            var request = BuildCommandRequest("daily-reward-get")
                .AddParameter("dailyRewardId", dailyRewardId)
                .AddParameter("slot", slot);
            return ExecuteEventRequest(request).WithName("DailyRewardGet");
        }

        public IPromise<EventsResponseVO> BuyContentItem(uint contentItemId)
        {
            // The request carries only contentItemId.
            var request = BuildCommandRequest("buy-content-item")
                .AddParameter("contentItemId", contentItemId);
            return ExecuteEventRequest(request).WithName("BuyContentItem");
        }

        public IPromise<EventsResponseVO> BuySword(uint swordId, int level)
        {
            var request = BuildCommandRequest("buy-sword")
                .AddParameter("swordId", swordId)
                .AddParameter("level", level);

            // The auth header is part of request.Parameters, so the list is filtered before it is
            // logged.
            Debug.LogFormat("{0} params: {1}", request, WithoutSecrets(request.Parameters).ToFormattedList());
            return ExecuteEventRequest(request).WithName("BuySword");
        }

        public IPromise<EventsResponseVO> BuyRewardCollection(uint rewardCollectionId, int level)
        {
            var request = BuildCommandRequest("buy-reward-collection")
                .AddParameter("rewardCollectionId", rewardCollectionId)
                .AddParameter("level", level);
            return ExecuteEventRequest(request).WithName("BuyRewardCollection");
        }

        public IPromise<EventsResponseVO> BuyRewardCollectionUpgrade(uint rewardCollectionUpgradeId)
        {
            var request = BuildCommandRequest("buy-reward-collection-upgrade")
                .AddParameter("rewardCollectionUpgradeId", rewardCollectionUpgradeId);
            return ExecuteEventRequest(request).WithName("BuyRewardCollectionUpgrade");
        }

        public IPromise<EventsResponseVO> RewardCollectionOpen(uint rewardCollectionId, int level, int? upgrade = null)
        {
            var request = BuildCommandRequest("reward-collection-open")
                .AddParameter("rewardCollectionId", rewardCollectionId)
                .AddParameter("level", level);
            // The upgrade parameter is sent only when a value is given; otherwise the request has
            // just the collection id and level.
            if (upgrade != null)
            {
                request.AddParameter("upgrade", upgrade);
            }
            return ExecuteEventRequest(request).WithName("RewardCollectionOpen");
        }

        #endregion

        #region Private

        /// <summary>
        /// Returns a pending promise at once; HandleResponse settles it later on the main thread
        /// through the Dispatcher.
        /// </summary>
        private IPromise<T> ExecuteRequest<T>(IRestRequest request)
        {
            var promise = new Promise<T>();
            _client.ExecuteAsync<ResponseVO<T>>(request, r =>
            {
                Dispatcher.InvokeAsync(() => HandleResponse(r, promise));
            });
            return promise;
        }

        private IPromise<EventsResponseVO> ExecuteEventRequest(IRestRequest request)
        {
            // The value of the returned promise is whatever the response handler returns for the
            // events, not the raw reply.
            return ExecuteRequest<EventsResponseVO>(request)
                .WithName("Eventrequest")
                .Then(events => _responseHandler.HandleResponse(events));
        }

        /// <summary>
        /// Settles the promise from the status and body: 200 with a parsed body resolves with its
        /// data field, 204 resolves with default(T), and anything else rejects.
        /// </summary>
        private void HandleResponse<T>(IRestResponse<ResponseVO<T>> response, IPendingPromise<T> pendingPromise)
        {
            // A 200 with a body that could not be parsed leaves Data null and is rejected below.
            if (response.StatusCode == System.Net.HttpStatusCode.OK && response.Data != null)
            {
                pendingPromise.Resolve(response.Data.data);
            }
            else if (response.StatusCode == System.Net.HttpStatusCode.NoContent)
            {
                // For reference types default(T) is null, so an event request answered with 204
                // passes null to the response handler.
                pendingPromise.Resolve(default(T));
            }
            else
            {
                var responseVo = response.Data;
                // A body that parsed and reports an error goes to the backend error handler first,
                // then the promise rejects with the server's message.
                if (responseVo != null && responseVo.HasError)
                {
                    _backendErrorHandler.HandleError(responseVo.error, response);
                    pendingPromise.Reject(new GalnoRexException(responseVo.error.message));
                }
                else
                {
                    // With no usable error body, for example a timeout or an unparsed 200, the
                    // rejection carries RestSharp's error message and the network error signal
                    // fires.
                    pendingPromise.Reject(new GalnoRexException(response.ErrorMessage));
                    _networkErrorTrigger.Fire(response.ErrorMessage, response.ToFormattedError(), response);
                }
            }
        }

        private IRestRequest BuildRequest(string resource, Method method = Method.POST)
        {
            // Requests are POST unless a method is given, and parameters go out in JSON format.
            var request = new RestRequest(resource, method) {RequestFormat = DataFormat.Json};

            request.AddHeader("X-Client-Application", _clientApplicationId);

            request.AddHeader("X-Country-Code", _countryCode);

            // Before sign-in the token is empty, so the header is left off instead of being sent
            // blank.
            if (!string.IsNullOrEmpty(_userAuthToken))
            {
                request.AddHeader("X-Auth-Token", _userAuthToken);
            }

            return request;
        }

        private IRestRequest BuildCommandRequest(string command)
        {
            // Every command goes to the same players/me resource as a POST; only the command
            // parameter and its extra fields tell commands apart.
            return BuildRequest("/api/v1/players/me")
                .AddParameter("command", command);
        }

        /// <summary>
        /// Filters by parameter name into a new list, so the request itself keeps its auth header
        /// and token parameters.
        /// </summary>
        private static List<Parameter> WithoutSecrets(List<Parameter> parameters)
        {
            return parameters
                .Where(p => p.Name != "X-Auth-Token" && p.Name != "melveviaAuthToken")
                .ToList();
        }

        /// <summary>
        /// Writes the token with SetString only; unlike ForgetTokens this method does not call
        /// PlayerPrefs.Save.
        /// </summary>
        private void StoreToken(string token)
        {
            _userAuthToken = token;
            PlayerPrefs.SetString(_userAuthTokenKey, _userAuthToken);
        }

        private void RestoreToken()
        {
            // A missing key yields an empty string, which HasAuthToken and BuildRequest treat as
            // no token.
            _userAuthToken = PlayerPrefs.GetString(_userAuthTokenKey, string.Empty);
            // Only whether a token exists is logged, never the token itself.
            Debug.Log("Restored token: " + (string.IsNullOrEmpty(_userAuthToken) ? "none" : "present"));
        }

        #endregion
    }
}
