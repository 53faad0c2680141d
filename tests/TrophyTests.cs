using System.Linq;
using SyradexSword;
using UnityEngine;
using Xunit;

public class TrophyTests
{
    private static Trophy Find(string title)
    {
        return TrophyController.Instance.Trophies.Single(trophy => trophy.Title == title);
    }

    [Fact]
    public void StatisticsAddReplaceOrKeepTheGreaterAndUnlockTrophiesAtTheirGoal()
    {
        World.Start();
        TrophyController trophies = TrophyController.Instance;

        trophies.SetValue("PerfectBattle", 1);
        trophies.SetValue("SwordCount", 3);
        trophies.SetValue("SwordCount", 2);
        trophies.SetValue("EncounterStreak", 4);
        trophies.SetValue("EncounterStreak", 1);

        Assert.True(Find("[trophy_flawless]").IsCompleted);
        Assert.Equal("2/4", trophies.GetProgress(Find("[trophy_collector]")));
        Assert.Equal("4/5", trophies.GetProgress(Find("[trophy_streak]")));
        trophies.SetValue("EncounterStreak", 5);
        Assert.True(Find("[trophy_streak]").IsCompleted);
        Assert.Equal("5/5", trophies.GetProgress(Find("[trophy_streak]")));
    }

    [Fact]
    public void AnUnknownStatisticIsOnlyLogged()
    {
        World.Start();

        TrophyController.Instance.SetValue("NoSuchStatistic", 3);

        Assert.Contains("Error: Statistic tag [NoSuchStatistic] does not exist", Debug.Lines);
    }
}
