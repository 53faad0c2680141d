// Stand-in for Google Mobile Ads' event arguments (GoogleMobileAds.Api): AdFailedToLoadEventArgs and Reward.
using System;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
        /// <summary>The SDK's error text: "Internal error", "Invalid request", "Network Error" or "No fill".</summary>
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }

        public double Amount { get; set; }
    }
}
