/*
 * Tests TrophyController's statistics and the trophy board. Depending on the statistic, SetValue
 * adds to the stored value, replaces it or keeps the greater one. Every trophy tied to that
 * statistic is checked against its goal on the same call, and GetProgress reports "current/goal".
 * The board creates one item per trophy, in trophy order, from a full or an empty prefab, and a
 * tap on an item opens the shared info view.
 */
using System.Linq;
using SVGImporter;
using SyradexSword;
using TMPro;
using UnityEngine;
using Xunit;

public class TrophyTests
{
    /// <summary>
    /// Single throws unless exactly one trophy has the title, so a renamed or duplicated trophy
    /// fails the test here.
    /// </summary>
    private static Trophy Find(string title)
    {
        return TrophyController.Instance.Trophies.Single(trophy => trophy.Title == title);
    }

    [Fact]
    public void StatisticsAddReplaceOrKeepTheGreaterAndUnlockTrophiesAtTheirGoal()
    {
        World.Start();
        TrophyController trophies = TrophyController.Instance;

        // PerfectBattle at 1 completes the flawless trophy straight away.
        trophies.SetValue("PerfectBattle", 1);
        trophies.SetValue("SwordCount", 3);
        // SwordCount takes the latest value: 3 and then 2 reads 2/4.
        trophies.SetValue("SwordCount", 2);
        trophies.SetValue("EncounterStreak", 4);
        // EncounterStreak keeps the greater value: 4 and then 1 reads 4/5, and only 5 completes
        // it.
        trophies.SetValue("EncounterStreak", 1);

        Assert.True(Find("[trophy_flawless]").IsCompleted);
        Assert.Equal("2/4", trophies.GetProgress(Find("[trophy_collector]")));
        Assert.Equal("4/5", trophies.GetProgress(Find("[trophy_streak]")));
        trophies.SetValue("EncounterStreak", 5);
        Assert.True(Find("[trophy_streak]").IsCompleted);
        Assert.Equal("5/5", trophies.GetProgress(Find("[trophy_streak]")));
    }

    [Fact]
    public void TrophiesOnOneStatisticAllCompleteOnTheUpdateThatReachesThem()
    {
        World.Start();
        TrophyController first = TrophyController.Instance;
        // The running controller is destroyed, and a frame lets the destroy take effect before a
        // second controller with just two trophies takes over.
        Object.Destroy(first);
        EngineHost.Frame();
        Trophy two = World.Asset<Trophy>(("_title", "[two_swords]"), ("_statisticTag", "SwordCount"), ("_completeValue", 2f));
        Trophy three = World.Asset<Trophy>(("_title", "[three_swords]"), ("_statisticTag", "SwordCount"), ("_completeValue", 3f));
        GameObject go = new GameObject("Trophies");
        go.SetActive(false);
        // The new controller reuses the first one's statistics and notification, and is built
        // inactive so its fields are set before it wakes.
        TrophyController trophies = World.Add<TrophyController>(go, ("_trophyStatistics", World.Get(first, "_trophyStatistics")),
            ("_trophyNotification", World.Get(first, "_trophyNotification")), ("_trophies", new[] { two, three }));
        go.SetActive(true);

        // A single update to 3 passes both goals, 2 and 3, and both trophies must complete on that
        // one call.
        trophies.SetValue("SwordCount", 3);

        Assert.True(two.IsCompleted);
        Assert.True(three.IsCompleted);
    }

    [Fact]
    public void AnUnknownStatisticIsOnlyLogged()
    {
        World.Start();

        // An unknown tag only logs an error; nothing is thrown and no trophy changes.
        TrophyController.Instance.SetValue("NoSuchStatistic", 3);

        Assert.Contains("Error: Statistic tag [NoSuchStatistic] does not exist", Debug.Lines);
    }

    /// <summary>
    /// Builds a prefab with a Graphic child (RectTransform and SVGImage) and a Progress child
    /// (TextMeshProUGUI), with a TrophyBoardItem wired to both. Instantiated copies carry the
    /// prefab's name plus "(Clone)", which is how the test tells full items from empty ones.
    /// </summary>
    private static TrophyBoardItem ItemPrefab(string name)
    {
        GameObject prefab = EngineHost.Prefab(name);
        GameObject graphic = EngineHost.Prefab("Graphic");
        graphic.AddComponent<RectTransform>();
        graphic.transform.SetParent(prefab.transform);
        GameObject progress = EngineHost.Prefab("Progress");
        progress.transform.SetParent(prefab.transform);
        TrophyBoardItem item = prefab.AddComponent<TrophyBoardItem>();
        Program.Set(item, ("_graphic", graphic.AddComponent<SVGImage>()), ("_progress", progress.AddComponent<TextMeshProUGUI>()));
        return item;
    }

    [Fact]
    public void TheBoardPinsEachTrophyCompletedOrEmptyAndATapShowsItsInfo()
    {
        World.Start();
        TrophyController.Instance.SetValue("PerfectBattle", 1);
        TrophyController.Instance.SetValue("SwordCount", 3);
        GameObject board = new GameObject("Board");
        board.SetActive(false);
        TextMeshProUGUI progress = new GameObject("Progress").AddComponent<TextMeshProUGUI>();
        TrophyInfo info = Program.Child<TrophyInfo>(board, ("_title", new GameObject("Title").AddComponent<TextMeshProUGUI>()),
            ("_progress", progress), ("_graphic", new GameObject("Graphic").AddComponent<SVGImage>()));
        info.gameObject.SetActive(false);
        // The board gets a full and an empty item prefab and the info view, and is built inactive
        // so it fills itself only once those are set.
        Program.Set(board.AddComponent<TrophyBoard>(), ("_itemPrefab", ItemPrefab("Full")), ("_emptyItemPrefab", ItemPrefab("Empty")), ("_info", info));
        board.SetActive(true);
        EngineHost.Frame();

        TrophyBoardItem[] items = board.GetComponentsInChildren<TrophyBoardItem>();
        // Items appear in trophy order: a completed trophy gets a Full(Clone) item and any other
        // gets an Empty(Clone).
        Assert.Equal(TrophyController.Instance.Trophies.Select(trophy => trophy.IsCompleted ? "Full(Clone)" : "Empty(Clone)"), items.Select(item => item.name));
        // The item is found by its trophy's index, because the board keeps trophy order.
        TrophyBoardItem collector = items[System.Array.FindIndex(TrophyController.Instance.Trophies, trophy => trophy.Title == "[trophy_collector]")];
        Program.Press(collector);
        Assert.True(info.gameObject.activeSelf);
        // SwordCount was set to 3 earlier, so the info view shows 3/4 for the collector.
        Assert.Equal("3/4", progress.text);
    }
}
