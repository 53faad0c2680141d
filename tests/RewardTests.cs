/*
 * Covers the RewardController against the local game server: claiming a daily reward and the
 * cooldown after it, the reward overlay's queue after the app starts, and opening and upgrading
 * chests. SignIn authenticates, syncs content and reads the player's state, which the reward calls
 * need. Purchases made through BackendService before the state is read show up as pending rewards.
 * One test drops the server before using the controller, to see how it behaves offline.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Common.Repositories;
using Common.RewardOverlay;
using Common.Signals;
using Common.User;
using GalnoRex;
using GalnoRex.Content;
using GalnoRex.Signals;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;
using static World;
using ChestData = GalnoRex.EventsResponseVO.Event.RewardCollectionData;

/// <summary>Daily rewards, the reward overlay's queue and the chests (J50, J51), through the game's RewardController.</summary>
public class RewardTests
{
    /// <summary>Started, signed in to the game server with the content synced and the player's state read.</summary>
    private static DiContainer SignIn()
    {
        DiContainer container = World.Start();
        Settle(container.Resolve<BackendService>().AuthenticateFromMelvevia("account"));
        Settle(container.Resolve<ContentManager>().SyncAllContent());
        Settle(container.Resolve<PlayerController>().SyncPlayerState());
        return container;
    }

    /// <summary>The sword, unlocked for the player by another of the maker's apps.</summary>
    private static void UnlockInAnotherApp(BackendService backend, uint swordId)
    {
        using (HttpClient http = new HttpClient())
        {
            // Posts the unlock command straight to the server's player endpoint, as another client
            // would, with the signed-in player's token.
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, "http://127.0.0.1:" + World.Port + "/api/v1/players/me")
            {
                Content = new FormUrlEncodedContent(new Dictionary<string, string> { { "command", "sword-external-unlock" }, { "swordId", swordId.ToString() } })
            };
            request.Headers.Add("X-Auth-Token", backend.AuthToken);
            request.Headers.Add("X-Client-Application", "mm/2.0");
            request.Headers.Add("X-Country-Code", "US");
            // Blocks on the response; the test fails if the server rejects the command.
            Assert.True(http.SendAsync(request).Result.IsSuccessStatusCode);
        }
    }

    [Fact]
    public void AnEligiblePlayerClaimsTheSlotsRewardAndAClaimInTheCooldownRaisesItsSignal()
    {
        List<string> heard = new List<string>();
        using (World.Serve())
        {
            DiContainer container = SignIn();
            // Records the reward id and whether the cooldown came with a positive wait time.
            container.Resolve<CooldownErrorSignal>().Event += (id, seconds) => heard.Add("cooldown " + id + " " + (seconds > 0));
            PlayerController player = container.Resolve<PlayerController>();
            Common.Content.DailyReward daily = container.Resolve<DailyRewardRepository>().GetDailyReward(501);
            RewardController rewards = container.Resolve<RewardController>();
            Assert.True(player.IsEligibleForDailyReward());

            // Claiming slot 0 of daily reward 501 succeeds, ends eligibility, advances the step to
            // 1 and unlocks sword 101.
            Assert.True(Settle(rewards.GetDailyReward(daily.Slots[0], daily.Id)));
            Assert.False(player.IsEligibleForDailyReward());
            Assert.Equal(1, player.GetDailyRewardStep());
            Assert.True(player.IsSwordUnlocked(101));

            // A second claim within the cooldown resolves to false and raises the cooldown signal
            // once.
            Assert.False(Settle(rewards.GetDailyReward(daily.Slots[0], daily.Id)));
        }

        Assert.Equal(new[] { "cooldown 501 True" }, heard);
    }

    [Fact]
    public void AfterTheAppStartsRewardsAndPendingChestsAreShownOneByOneAndClosingClearsTheNewSwords()
    {
        List<string> heard = new List<string>();
        using (World.Serve())
        {
            DiContainer container = World.Start();
            BackendService backend = container.Resolve<BackendService>();
            Settle(backend.AuthenticateFromMelvevia("account"));
            // The chest, the ad sword and the external unlock are made before the state sync, so
            // they are pending when the app starts.
            Settle(backend.BuyRewardCollection(1201, 1));
            Settle(backend.GetSwordFromAd(103));
            UnlockInAnotherApp(backend, 102);
            Settle(container.Resolve<ContentManager>().SyncAllContent());
            PlayerController player = container.Resolve<PlayerController>();
            Settle(player.SyncPlayerState());
            RewardController rewards = container.Resolve<RewardController>();
            rewards.OnBankedSwordUnlock += sword => heard.Add("banked sword " + sword.id);
            rewards.OnChest += chest => heard.Add("chest " + chest.rewardCollectionId);
            rewards.OnCredits += credits => heard.Add("credits " + credits.amount);
            rewards.OnContentItem += item => heard.Add("item " + item.contentItemId);

            // Fired before the next two purchases; of those only the credits reach the overlay's
            // queue, as the heard list shows.
            container.Resolve<AppDidStartSignal.Trigger>().Fire();
            Settle(backend.GetCreditsFromAd(5));
            Settle(backend.BuyContentItem(12));
            rewards.StartShowingRewards();
            // The first reward, the banked sword 102, is shown once the overlay scene loads.
            Assert.True(EngineHost.RunUntil(() => heard.Count == 1, 5f));
            Assert.True(SceneManager.GetSceneByName("RewardOverlay").isLoaded);
            // Each trigger shows the next reward, the chest and then the credits; a third finds
            // none, closes the overlay and settles the wait promise.
            Assert.True(rewards.TriggerNextReward());
            Assert.True(rewards.TriggerNextReward());
            bool closed = false;
            rewards.WaitUntilOverlayIsClosed().Done(() => closed = true);
            Assert.False(rewards.TriggerNextReward());
            Assert.True(closed);
            Assert.False(SceneManager.GetSceneByName("RewardOverlay").isLoaded);

            // Syncs repeatedly until the server no longer lists new swords.
            Assert.True(EngineHost.RunUntil(() =>
            {
                Settle(player.SyncPlayerState());
                return !player.GetNewSwords().Any();
            }, 5f));
        }

        Assert.Equal(new[] { "banked sword 102", "chest 1201", "credits 5" }, heard);
    }

    [Fact]
    public void OpeningAndUpgradingAChestSendTheirCommandsButLevelZeroOrThreeOrNoPaintUpgradesNothing()
    {
        using (World.Serve())
        {
            DiContainer container = SignIn();
            BackendService backend = container.Resolve<BackendService>();
            // The game keeps one entry per chest, of the level it was first bought at.
            Settle(backend.BuyRewardCollection(1201, 1));
            Settle(backend.BuyRewardCollection(1201, 3));
            PlayerController player = container.Resolve<PlayerController>();
            RewardController rewards = container.Resolve<RewardController>();
            ChestData chest = new ChestData { rewardCollectionId = 1201, level = 1, amount = 1 };

            // The level 0 and level 3 ad upgrades change nothing, leaving one pending entry of
            // amount 2 at level 1.
            Settle(rewards.UpgradeChest(chest));
            Settle(rewards.UpgradeChestWithAd(new ChestData { rewardCollectionId = 1201, level = 0, amount = 1 }));
            Settle(rewards.UpgradeChestWithAd(new ChestData { rewardCollectionId = 1201, level = 3, amount = 1 }));
            Assert.Equal(800, player.GetCredits());
            Assert.Equal(new[] { 2, 1 }, player.GetPendingChests().Select(c => new[] { c.amount, c.level }).Single());

            // The ad upgrade and then the opening each raise the credits, and opening leaves no
            // pending chest.
            Settle(rewards.UpgradeChestWithAd(chest));
            Assert.Equal(850, player.GetCredits());
            Settle(rewards.OpenChest(chest));
            Assert.Equal(875, player.GetCredits());
            Assert.Empty(player.GetPendingChests());
        }
    }

    [Fact]
    public void AnOverlayClosedWhileItLoadsIsUnloadedAndOfflineAnUpgradeWithAnAdFails()
    {
        RewardController rewards;
        using (World.Serve())
        {
            DiContainer container = SignIn();
            // A chest the content doesn't hold is left out of the overlay.
            Settle(container.Resolve<BackendService>().BuyRewardCollection(1299, 1));
            Settle(container.Resolve<PlayerController>().SyncPlayerState());
            rewards = container.Resolve<RewardController>();
            // Fired while still online; the overlay is started only after the server is gone.
            container.Resolve<AppDidStartSignal.Trigger>().Fire();
        }

        rewards.StartShowingRewards();
        EngineHost.Frame();
        EngineHost.Frame();
        // The overlay closed while it loaded is unloaded, so two frames later its scene is not
        // loaded.
        Assert.False(SceneManager.GetSceneByName("RewardOverlay").isLoaded);

        // Offline, an ad upgrade of a chest resolves to false.
        Assert.False(Settle(rewards.UpgradeChestWithAd(new ChestData { rewardCollectionId = 1201, level = 1, amount = 1 })));
    }
}
