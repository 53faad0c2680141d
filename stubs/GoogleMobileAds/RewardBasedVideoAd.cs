// Stand-in for Google Mobile Ads' RewardBasedVideoAd (GoogleMobileAds.Api), as on a device without the ad service: nothing loads and no reward is paid unless a test makes it.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The rewarded video ad. Every LoadAd is recorded and fails with "No fill", so IsLoaded stays false and Show does
    /// nothing. A test may make an ad ready with SimulateLoaded and arm a reward with SimulateReward; Show on a ready
    /// ad then raises OnAdStarted, OnAdRewarded only if a reward was armed, and OnAdClosed, and the ad is used up. A
    /// test may also make a load fail with SimulateFailedToLoad. Events are raised on the caller's thread, during the
    /// call.
    /// </summary>
    public class RewardBasedVideoAd
    {
        private static RewardBasedVideoAd _instance = new RewardBasedVideoAd();

        private bool _loaded;
        private Reward _armedReward;

        /// <summary>The ad unit id of every LoadAd, in order (test-facing).</summary>
        public readonly List<string> Requests = new List<string>();

        private RewardBasedVideoAd()
        {
        }

        public static RewardBasedVideoAd Instance
        {
            get { return _instance; }
        }

        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public event EventHandler<EventArgs> OnAdStarted;

        public event EventHandler<EventArgs> OnAdClosed;

        public event EventHandler<Reward> OnAdRewarded;

        /// <summary>How many times Show was called, ready or not (test-facing).</summary>
        public int ShowCalls { get; private set; }

        /// <summary>How many ads were really shown, that is Show on a ready ad (test-facing).</summary>
        public int ShownCount { get; private set; }

        /// <summary>Records the request; with no ad service it fails to load with "No fill".</summary>
        public void LoadAd(AdRequest request, string adUnitId)
        {
            Requests.Add(adUnitId);
            if (_loaded)
            {
                return;
            }
            if (OnAdFailedToLoad != null)
            {
                OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No fill" });
            }
        }

        public bool IsLoaded()
        {
            return _loaded;
        }

        /// <summary>Shows the ready ad; does nothing when none is ready.</summary>
        public void Show()
        {
            ShowCalls++;
            if (!_loaded)
            {
                return;
            }
            _loaded = false;
            ShownCount++;
            Reward reward = _armedReward;
            _armedReward = null;
            Raise(OnAdStarted);
            if (reward != null && OnAdRewarded != null)
            {
                OnAdRewarded(this, reward);
            }
            Raise(OnAdClosed);
        }

        /// <summary>Test only: an ad becomes ready for the next Show.</summary>
        public void SimulateLoaded()
        {
            _loaded = true;
        }

        /// <summary>Test only: the next ad shown is watched to the end and pays this reward (OnAdRewarded, before OnAdClosed).</summary>
        public void SimulateReward(string type, double amount)
        {
            _armedReward = new Reward { Type = type, Amount = amount };
        }

        /// <summary>Test only: the ad being loaded fails with the SDK's error text (OnAdFailedToLoad).</summary>
        public void SimulateFailedToLoad(string message)
        {
            if (OnAdFailedToLoad != null)
            {
                OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = message });
            }
        }

        /// <summary>Test only: a fresh Instance, with no handlers, requests or ready ad.</summary>
        public static void ResetForTests()
        {
            _instance = new RewardBasedVideoAd();
        }

        private void Raise(EventHandler<EventArgs> handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
