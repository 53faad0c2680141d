/*
 * Checks AdController's rewarded-video flow against RewardBasedVideoAd: the ads it requests, the
 * reward it pays, how it mutes and restores sound around a video, and what it does offline or with
 * no ad loaded. Each test restarts the world and then drives the ad through its Simulate calls.
 */
using Common.Download;
using GoogleMobileAds.Api;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AdTests
{
    private static RewardBasedVideoAd Ads
    {
        get { return RewardBasedVideoAd.Instance; }
    }

    private static AdController Controller
    {
        get { return World.Container.Resolve<AdController>(); }
    }

    private static ModalWindow Modal
    {
        get { return Object.FindObjectOfType<ModalWindow>(); }
    }

    [Fact]
    public void AWatchedVideoPaysItsRewardWithTheGameMutedMeanwhileThenTheNextOneLoads()
    {
        // Starting the world requests one video at once. That load fails with no fill and is
        // logged as an error.
        World.Start();
        Assert.Single(Ads.Requests);
        Assert.Contains("Error: Video Failed to load: No fill", Debug.Lines);
        PlayerPrefs.SetInt("MutedSfx", 0);
        bool mutedDuringVideo = false;
        // Records, at the moment the video starts, whether music and voice are both muted.
        Ads.OnAdStarted += (sender, e) => mutedDuringVideo = SoundTests.Source("Music").mute && SoundTests.Source("Voice").mute;
        Ads.SimulateLoaded();
        // The ad is marked loaded and given its revive reward before ShowVideoAd is called.
        Ads.SimulateReward("revive", 1);

        bool? rewarded = null;
        Controller.ShowVideoAd().Done(result => rewarded = result);
        EngineHost.RunUntil(() => rewarded != null, 5f);

        Assert.True(rewarded);
        Assert.True(mutedDuringVideo);
        // Afterwards music plays again while Sfx stays muted. A second request shows the next
        // video was asked for.
        Assert.False(SoundTests.Source("Music").mute);
        Assert.True(SoundTests.Source("Sfx").mute);
        Assert.Equal(2, Ads.Requests.Count);
    }

    [Fact]
    public void OfflineTheGameSaysSoAndNoVideoIsShown()
    {
        World.Start();
        ReachabilitySettings settings = World.Container.Resolve<ReachabilitySettings>();
        // Empty ping addresses make the reachability check fail, so the game treats itself as
        // offline.
        Program.Set(settings, ("_pingAddressIpv4", ""), ("_pingAddressIpv6", ""));
        Ads.SimulateLoaded();
        bool? rewarded = null;

        Controller.ShowVideoAd().Done(result => rewarded = result);
        Assert.Equal("No internet connection. Please try again later.", Modal.GetComponentInChildren<TMP_Text>().text);
        // The modal's first button dismisses it, and one frame lets the promise settle to false.
        Program.Press(Modal.GetComponentsInChildren<Button>()[0]);
        EngineHost.Frame();

        Assert.False(rewarded);
        Assert.Equal(0, Ads.ShownCount);
    }

    [Fact]
    public void WithNoAdLoadedNothingIsShownAndFailedLoadsAreOnlyLogged()
    {
        World.Start();
        bool? rewarded = null;
        Controller.ShowVideoAd().Done(result => rewarded = result);
        // With no ad loaded, the promise is already false before any frame runs, and sound is left
        // alone.
        Assert.False(rewarded);
        Assert.Equal(0, Ads.ShowCalls);
        Assert.False(SoundTests.Source("Music").mute);

        // A failed load with Invalid request logs a warning about the ad unit. Other reasons are
        // logged as errors, and neither case opens the modal panel.
        Ads.SimulateFailedToLoad("Invalid request");
        Assert.Contains("Warning: ad Unit: YOUR_AD_UNIT_ID does not seem a valid unit", Debug.Lines);
        Ads.SimulateFailedToLoad("Network Error");

        Assert.Contains("Error: Video Failed to load: Network Error", Debug.Lines);
        Assert.False(((GameObject)World.Get(Modal, "_panel")).activeInHierarchy);
    }
}
