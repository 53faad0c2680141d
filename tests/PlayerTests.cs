/*
 * Checks the online player through its controller against a local game server started by
 * World.Serve: state built up by server events, the rank derived from sword experience, the
 * display name and per-user profile files. Restarting World.Start on the same data folder shows
 * what survives a restart and what only SyncPlayerState reads back. Settle waits on a promise and
 * returns its value, and signal listeners record the order of updates.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.User;
using GalnoRex;
using UnityEngine;
using Xunit;
using Zenject;
using static World;

/// <summary>The online player (J43, J48, J54): its state from the game server, its rank, display name and profile files.</summary>
public class PlayerTests
{
    /// <summary>Every part of the player's state, as the controller answers for it.</summary>
    private static string Summary(PlayerController player)
    {
        // Joins every answer into one line, so a single string comparison covers the whole state
        // before and after a restart.
        return string.Join("; ",
            "credits " + player.GetCredits(),
            "sword " + player.IsSwordUnlocked(101) + " xp " + player.GetXpOfSword(101),
            "story unlocked " + player.IsItemUnlocked(1501u) + " " + player.IsVideoCombinationRewarded(1501, "101;102"),
            "chests " + string.Join(",", player.GetPendingChests().Select(c => c.id + "/" + c.level + "x" + c.amount)),
            "jobs " + string.Join(",", player.GetActiveJobs().Select(j => j.id + ":" + j.nr)) + " done " + string.Join(",", player.GetCompletedJobs()),
            "time games " + string.Join(",", player.GetActiveTimeGames().Select(g => g.id)) + " done " + string.Join(",", player.GetCompletedTimeGames()),
            "community " + string.Join(",", player.GetAllCommunityGames().Select(g => g.id + " plays " + g.plays + " score " + g.score)),
            "trophy " + player.IsTrophyUnlocked(1701) + " achievement " + player.IsAchievementUnlocked(1801),
            "daily reward " + player.IsEligibleForDailyReward());
    }

    [Fact]
    public void EachEventUpdatesThePlayerAndALaterSyncReadsTheSameStateFromTheServer()
    {
        // Chests read as id/level x amount and jobs as id:nr; the empty list after the time games'
        // "done" means none are finished.
        const string expected = "credits 900; sword True xp 1; story unlocked True True; chests 1201/1x1; jobs 902:0 done 901; " +
            "time games 1601 done ; community 401 plays 1 score 7; trophy True achievement True; daily reward True";
        string data = World.NewDataFolder();
        List<string> heard = new List<string>();
        using (World.Serve())
        {
            DiContainer container = World.Start(data);
            container.Resolve<ContentUpdatedSignal>().Event += id => heard.Add("content " + id);
            container.Resolve<PlayerUpdatedSignal>().Event += () => heard.Add("player");
            BackendService backend = container.Resolve<BackendService>();
            // Authenticates and syncs first so the events below act on a known state.
            Settle(backend.AuthenticateFromMelvevia("account"));
            Settle(container.Resolve<PlayerController>().SyncPlayerState());
            Settle(backend.GetSwordFromAd(101));
            Settle(backend.JobStart(901));
            Settle(backend.JobComplete(901));
            Settle(backend.JobStart(902));
            Settle(backend.TimeGameStart(1601));
            Settle(backend.CommunityGameStart(401, 7));
            Settle(backend.StoryCreate(1501, 101, 102));
            Settle(backend.BuyRewardCollection(1201, 1));
            Settle(backend.UnlockTrophy(1701));
            Settle(backend.UnlockAchievement(1801));
            Assert.Equal(expected, Summary(container.Resolve<PlayerController>()));

            // A second start on the same data folder builds a new container; its controller only
            // matches after syncing from the server.
            World.Start(data);
            PlayerController synced = World.Container.Resolve<PlayerController>();
            Settle(synced.SyncPlayerState());
            Assert.Equal(expected, Summary(synced));
        }

        // Offline the sync fails, and says so.
        Assert.False(Settle(World.Container.Resolve<PlayerController>().SyncPlayerState()));

        // Job 901 appears twice, once for its start and once for its completion.
        Assert.Equal(new[] { "player", "player", "content 101", "player", "content 901", "content 901", "content 902", "content 1601", "content 401",
            "player", "content 1501", "player", "player" }, heard);
    }

    [Fact]
    public void TheLevelAddsTheWholeSwordLevelsAndTheRankFollowsItsCurve()
    {
        DiContainer container = World.Start();
        MeResponseVO.State state = container.Resolve<Common.User.Player>().PlayerState;
        // Experience is written straight into the player's state, with no server involved.
        state.swords.Add(new MeResponseVO.State.Sword { id = 1, xp = 25 });
        state.swords.Add(new MeResponseVO.State.Sword { id = 2, xp = 5 });
        state.swords.Add(new MeResponseVO.State.Sword { id = 3, xp = 4 });
        PlayerController player = container.Resolve<PlayerController>();

        // Sword 1 with 25 xp is at level 3, and a sword the player lacks counts as level 1.
        Assert.Equal(3f, player.GetLevelOfSword(1), 3);
        Assert.Equal(1f, player.GetLevelOfSword(99), 3);
        // The player level of 6 adds the whole levels of the three swords.
        Assert.Equal(6, player.GetLevel());
        PlayerRank.Info rank = player.GetRankInfo();
        // Rank 2.1 carries a progress of 0.1 toward the next rank and the name key of rank 2.
        Assert.Equal(2.1f, rank.Rank, 3);
        Assert.Equal(0.1f, rank.Progress, 3);
        Assert.Equal("player_rank_2", rank.RankNameKey);
    }

    [Fact]
    public void TheDisplayNameIsSetForTheUserAndReadBackByTheNextSync()
    {
        string data = World.NewDataFolder();
        using (World.Serve())
        {
            World.Start(data);
            LoginTests.Register("gina");
            PlayerController player = World.Container.Resolve<PlayerController>();
            int updates = 0;
            World.Container.Resolve<PlayerUpdatedSignal>().Event += () => updates++;
            Assert.False(player.HasDisplayName());

            // The parts are joined with no separator; the name is returned, kept, and raises one
            // player update.
            Assert.Equal("BraveDragon", Settle(player.SetDisplayName(new List<string> { "Brave", "Dragon" })));
            Assert.Equal("BraveDragon", player.GetDisplayName());
            Assert.Equal(1, updates);

            World.Start(data);
            PlayerController next = World.Container.Resolve<PlayerController>();
            // After a restart the name is empty until a sync reads it back.
            Assert.Equal(string.Empty, next.GetDisplayName());
            Settle(next.SyncPlayerState());
            Assert.Equal("BraveDragon", next.GetDisplayName());
        }
    }

    [Fact]
    public void ProfileFilesAreKeptPerLoggedInUserAndAnUnreadableOneGivesTheDefault()
    {
        string data = World.NewDataFolder();
        World.Start(data);
        ProfileManager profiles = World.Container.Resolve<ProfileManager>();
        profiles.WriteToProfile(new List<int> { 1 }, "progress.json");
        // Before any user logs in, the write is not kept, so the read gives null.
        Assert.Null(profiles.ReadFromProfile<List<int>>("progress.json"));
        using (World.Serve())
        {
            LoginTests.Register("hana");
            profiles.WriteToProfile(new List<int> { 3, 4 }, "progress.json");
            Assert.Equal(new[] { 3, 4 }, profiles.ReadFromProfile<List<int>>("progress.json"));
            // Once a user is logged in, files go under users and the user's name in the data
            // folder.
            Assert.True(File.Exists(Path.Combine(data, "users", "hana", "progress.json")));

            World.Container.Resolve<LoginController>().Logout();
            LoginTests.Register("ivan");
        }

        // The profile path follows the user who logged in last, who has no file yet.
        Assert.Equal(Path.Combine(data, "users", "ivan"), profiles.ProfilePath);
        Assert.Null(profiles.ReadFromProfile<List<int>>("progress.json"));
        // Truncated JSON reads as null and logs an error instead of throwing.
        File.WriteAllText(Path.Combine(profiles.ProfilePath, "progress.json"), "[3,");
        Assert.Null(profiles.ReadFromProfile<List<int>>("progress.json"));
        Assert.Contains(Debug.Lines, line => line.StartsWith("Error: Error while reading to profile"));
    }
}
