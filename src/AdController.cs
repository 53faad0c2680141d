/*
 * Plays rewarded video ads and reports each outcome as a promise of bool. Setup waits for the
 * app-initialized signal, which creates the ad object, hooks its events and preloads the first ad.
 * ShowVideoAd checks that an ad is loaded and that the internet is reachable, mutes all sound and
 * shows the ad. The ad events then settle the shared _videoAdPromise through Resolve, which waits
 * one frame. Once it settles, the saved mute settings are restored and the next ad is requested.
 */
using System;
using System.Collections;
using Common.Download;
using Common.Signals;
using GoogleMobileAds.Api;
using RSG;
using UnityEngine;
using UnityEngine.Events;
using Zenject;

public class AdController : MonoBehaviour {
	/// <summary>
	/// Set in the inspector and copied into _adUnitId during setup, so changing it after Init has
	/// no effect on loading.
	/// </summary>
	[SerializeField] private string _mobileAdUnityId = "YOUR_AD_UNIT_ID";
	private Promise<bool> _videoAdPromise;

	private AppDidInitializeSignal _appDidInitializeSignal;
	/// <summary>
	/// Snapshots of the saved mute preferences taken before showing an ad; OnVideoDone restores
	/// them after it.
	/// </summary>
	private bool _defaultMusicMute;
	private bool _defaultVoiceMute;
	private bool _defaultSfxMute;
	private IInternetReachabilityChecker _reachabilityChecker;
	private RewardBasedVideoAd _rewardBasedVideo;
	private string _adUnitId;
	/// <summary>
	/// Set while a deferred resolution is queued, so a second outcome in the same frame is dropped.
	/// </summary>
	private bool _isResolving;
	/// <summary>
	/// Compared against the text of a load-failure message, since that text is the only error
	/// detail the handler reads.
	/// </summary>
	private const string ERROR_CODE_INTERNAL_ERROR = "Internal error";
	private const string ERROR_CODE_INVALID_REQUEST = "Invalid request";
	private const string ERROR_CODE_NETWORK_ERROR = "Network Error";
	private const string ERROR_CODE_NO_FILL = "No fill";

	[Inject]
	private void Construct(AppDidInitializeSignal appDidInitializeSignal, IInternetReachabilityChecker reachabilityChecker) {
		_reachabilityChecker = reachabilityChecker;
		_appDidInitializeSignal = appDidInitializeSignal;
		appDidInitializeSignal.Event += Init;
	}

	/// <summary>
	/// Unsubscribes first so a repeated signal cannot register the ad events twice or start extra
	/// loads.
	/// </summary>
	private void Init() {
		_appDidInitializeSignal.Event-=Init;
		SetupRewardVideo();
		RequestAd();
	}

	private void SetupRewardVideo() {
		CreateAdUnitId();
		_rewardBasedVideo = RewardBasedVideoAd.Instance;

		//Events
		_rewardBasedVideo.OnAdFailedToLoad += RewardBasedVideoOnOnAdFailedToLoad;
		_rewardBasedVideo.OnAdRewarded += OnAdReward;
		_rewardBasedVideo.OnAdClosed += OnAdClosed;
		_rewardBasedVideo.OnAdStarted += OnAdStarted;
	}

	private void CreateAdUnitId() {
		_adUnitId = _mobileAdUnityId;
	}

	private void RequestAd() {
		if (_rewardBasedVideo == null) {
			Debug.LogWarning("RewardBasedVideoAd = null");
			return;
		}

		_rewardBasedVideo.LoadAd(GetRequest(), _adUnitId);
	}

	private AdRequest GetRequest() {
		return new AdRequest.Builder().Build();
	}

	/// <summary>
	/// Must not be called before Init, since _rewardBasedVideo is null until SetupRewardVideo runs.
	/// </summary>
	public bool IsReadyForAd() {
		return _rewardBasedVideo.IsLoaded();
	}

	public IPromise<bool> ShowVideoAd(bool loadingAd = false)
	{
		// With no ad loaded there is nothing to show, as a device often has none.
		if (_rewardBasedVideo == null || !IsReadyForAd()) {
			return Promise<bool>.Resolved(false);
		}
		 
		// A new promise is made per show; IsPending and Resolve always act on the latest one.
		_videoAdPromise = new Promise<bool>();

		_defaultMusicMute = SoundManager.IsMusicMuted();
		_defaultVoiceMute = SoundManager.IsVoiceMuted();
		_defaultSfxMute = SoundManager.IsSfxMuted();

		CheckForInternet().Done(succes => {
			if (succes) {
				SoundManager.Mute(true);
				_rewardBasedVideo.Show();
			} else {
				Resolve(false);
			}
		});

		// Restoring sound and reloading run on every outcome, including a failed internet check.
		_videoAdPromise.Done(OnVideoDone);

		return _videoAdPromise;
	}

	private void OnVideoDone(bool succes) {
		SoundManager.MuteMusic(_defaultMusicMute);
		SoundManager.MuteSfx(_defaultSfxMute);
		SoundManager.MuteVoice(_defaultVoiceMute);

		RequestAd();
	}
	/// <summary>
	/// A reachable network resolves true at once; otherwise a localized OK dialog appears and false
	/// is resolved only when the user dismisses it.
	/// </summary>
	public IPromise<bool> CheckForInternet() {
		var promise = new Promise<bool>();
		_reachabilityChecker.CheckReachability()
			.Done(succes => {
				if (succes) {
					promise.Resolve(true);
				} else {
					ModalWindow.ShowOk(Localizer.Localize("[failed_internet]"), () => {
						promise.Resolve(false);
					});
				}
			});

		return promise;
	}

	#region events

	private void OnAdStarted(object sender, EventArgs e) {
	}

	private void OnAdClosed(object sender, EventArgs e) {
		// Closing after a reward has already been handled leaves the promise resolved, so the
		// close changes nothing.
		if(IsPending())
			Resolve(false);
	}

	private void OnAdReward(object sender, Reward e) {
		Resolve(true);
	}

	private void RewardBasedVideoOnOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs adFailedToLoadEventArgs) {
		Debug.LogError("Video Failed to load: " + adFailedToLoadEventArgs.Message);
		//          hack to get the error codes
		switch (adFailedToLoadEventArgs.Message) {
			case ERROR_CODE_INTERNAL_ERROR:
			case ERROR_CODE_NETWORK_ERROR:
				if (IsPending()) {
					ModalWindow.ShowOk(Localizer.Localize("[failed_internet]"), () => {
						Resolve(false);
					});
				}
				break;
			case ERROR_CODE_INVALID_REQUEST:
				Debug.LogWarningFormat("ad Unit: {0} does not seem a valid unit", _mobileAdUnityId);
				break;
			case ERROR_CODE_NO_FILL:
				//'No fill' is returned when the ad server doesn't have ads to show, see https://support.google.com/admob/answer/9271347
				//Nothing to show
				break;
		}
	}
	#endregion


	private bool IsPending() {
		// False both before the first show, when no promise exists, and after the current promise
		// has resolved.
		return _videoAdPromise != null && _videoAdPromise.CurState != PromiseState.Resolved;
	}

	/// <summary>
	/// If a reward and a close arrive in the same frame, Resolve(true) queues the coroutine, and
	/// the close then finds IsPending still true. It calls Resolve(false), which is ignored with a
	/// log, so the result stays true.
	/// </summary>
	private void Resolve(bool succes) {
		if (!_isResolving) {
			_isResolving = true;
			StartCoroutine(WaitAndResolve(succes));
		} else {
			Debug.Log("Already resolving this ad promise");
		}
	}

	private IEnumerator WaitAndResolve(bool succes) {
		// Waits one frame so the promise resolves from a coroutine rather than inside the ad event
		// callback.
		yield return null;

		_videoAdPromise.Resolve(succes);
		_isResolving = false;
	}
}
