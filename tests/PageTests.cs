/*
 * Exercises the page system in the engine host: a PageGroup built from hidden pages, an observer,
 * a header driven by a scroll view, a countdown timer and a locked-content hint. Each test builds
 * its objects while they are inactive and sets their private fields through Program. Only then
 * does it activate them, so the components wake with their references in place. Timed results are
 * awaited with EngineHost.RunUntil or a single EngineHost.Frame, and log output is read from
 * Debug.Lines.
 */
using System;
using System.Collections.Generic;
using CalvaVan.UI;
using Common;
using TMPro;
using UI.PageSystem;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

public class PageTests
{
    /// <summary>A hidden page with the children its overlay tweens move.</summary>
    private static Page MakePage(GameObject group, string id)
    {
        // The id given here is what SetCurrentPage(string) matches and what the event strings in
        // the tests print.
        Page page = Program.Child<Page>(group, ("_pageId", id),
            ("_pageTweenIn", ScriptableObject.CreateInstance<ScaleOverlayTweenSettings>()),
            ("_pageTweenOut", ScriptableObject.CreateInstance<ScaleOverlayTweenSettings>()));
        page.gameObject.name = id;
        // The two children are named Background and Panel, the parts the overlay tweens move.
        Program.Child<CanvasGroup>(page.gameObject).gameObject.name = "Background";
        Program.Child<RectTransform>(page.gameObject).gameObject.name = "Panel";
        // Pages start inactive; a page is active while shown and while its out tween still runs.
        page.gameObject.SetActive(false);
        return page;
    }

    private static PageGroup MakeGroup(out Page first, out Page second)
    {
        GameObject root = new GameObject("Pages");
        // The root stays inactive so the PageGroup added below cannot wake before its start page
        // and change event are set.
        root.SetActive(false);
        first = MakePage(root, "first");
        second = MakePage(root, "second");
        PageGroup group = root.AddComponent<PageGroup>();
        // The start page is what the group shows on activation, which is why "shown first" is
        // expected before any SetCurrentPage call.
        Program.Set(group, ("_startPage", first), ("_onPageChanged", new UnityEvent()));
        return group;
    }

    [Fact]
    public void AGroupShowsItsStartPageThenSwitchesPagesThroughTheirTweens()
    {
        World.Start();
        PageGroup group = MakeGroup(out Page first, out Page second);
        List<string> events = new List<string>();
        group.PageDidShow += page => events.Add("shown " + page.PageId);
        group.PageDidHide += page => events.Add("hidden " + page.PageId);
        group.gameObject.SetActive(true);
        Assert.True(EngineHost.RunUntil(() => events.Count == 1, 2f));

        // Switching by id makes second current at once, while first stays active until its out
        // tween ends.
        group.SetCurrentPage("second");
        Assert.Equal(second, group.CurrentPage);
        Assert.True(first.gameObject.activeSelf);
        // An unknown id only logs a warning and leaves CurrentPage on second; the wait covers the
        // hide of first and the show of second.
        group.SetCurrentPage("none");
        Assert.True(EngineHost.RunUntil(() => events.Count == 3, 2f));

        Assert.Equal(new[] { "shown first", "hidden first", "shown second" }, events);
        Assert.False(first.gameObject.activeSelf);
        Assert.Equal(second, group.CurrentPage);
        Assert.Contains("Warning: Failed to set page with id none (page not found)", Debug.Lines);
    }

    [Fact]
    public void AnObserverFollowsItsPagesAndAHeaderFollowsTheScrolling()
    {
        World.Start();
        PageGroup group = MakeGroup(out Page first, out Page second);
        group.gameObject.SetActive(true);
        // One frame lets the group show its start page before the observer is attached.
        EngineHost.Frame();
        GameObject watcher = new GameObject("Watcher");
        watcher.SetActive(false);
        PageGroupObserver observer = watcher.AddComponent<PageGroupObserver>();
        List<string> heard = new List<string>();
        UnityEvent activated = new UnityEvent();
        UnityEvent deactivated = new UnityEvent();
        activated.AddListener(() => heard.Add("on"));
        deactivated.AddListener(() => heard.Add("off"));
        Program.Set(observer, ("_observedGroup", group), ("_activatePages", new[] { second }),
            ("_activatedEvent", activated), ("_deactivatedEvent", deactivated));
        // On activation the observer reports "off" because the current page, first, is not in its
        // list; switching to second gives "on" and back to first "off".
        watcher.SetActive(true);
        group.SetCurrentPage(second);
        group.SetCurrentPage(first);
        Assert.Equal(new[] { "off", "on", "off" }, heard);

        GameObject list = new GameObject("List");
        list.SetActive(false);
        CollapseDriver driver = list.AddComponent<CollapseDriver>();
        ScrollRect scroll = list.GetComponent<ScrollRect>();
        scroll.content = Program.Child<RectTransform>(list);
        CollapsingHeader header = Program.Child<CollapsingHeader>(list,
            ("_stickCurve", new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(200f, 200f, 1f, 1f))));
        RectTransform headerRect = header.gameObject.AddComponent<RectTransform>();
        headerRect.anchoredPosition = new Vector2(10f, -30f);
        Program.Set(driver, ("_header", header));
        list.SetActive(true);
        EngineHost.Frame();

        // The first scroll sets content y to 50. The expected 40 fits the start of -30 plus the 70
        // the content then moved to 120. The expected 170 fits -30 plus 200, the stick curve's
        // last key, although the content went on to 400.
        Scroll(scroll, 0.8f, 50f);
        Scroll(scroll, 0.6f, 120f);
        Assert.Equal(10f, headerRect.anchoredPosition.x);
        Assert.Equal(40f, headerRect.anchoredPosition.y, 3);
        Scroll(scroll, 0.4f, 400f);
        Assert.Equal(170f, headerRect.anchoredPosition.y, 3);
        // ShowHeader brings the header back to its starting position, awaited for up to two
        // seconds.
        header.ShowHeader();
        Assert.True(EngineHost.RunUntil(() => headerRect.anchoredPosition == new Vector2(10f, -30f), 2f));
    }

    [Fact]
    public void ATimerCountsDownInHoursMinutesAndSecondsAndALockedPageShowsItsHint()
    {
        World.Start();
        GameObject root = new GameObject("Timer");
        TimerView timer = Program.Child<TimerView>(root, ("_hours", Program.Child<TextMeshProUGUI>(root)),
            ("_minutes", Program.Child<TextMeshProUGUI>(root)), ("_seconds", Program.Child<TextMeshProUGUI>(root)));
        TMP_Text[] texts = root.GetComponentsInChildren<TMP_Text>();
        bool done = false;

        // 27 hours shows as 27:00:00, so hours do not wrap into days; a stopped timer needs no
        // callback.
        timer.SetTimeState((float)TimeSpan.FromHours(27).TotalSeconds, false, null);
        Assert.Equal("27:00:00", string.Join(":", Array.ConvertAll(texts, text => text.text)));
        // 3725.5 seconds is 3600 + 120 + 5.5, so 1 hour, 2 minutes and 5 seconds with the half
        // second dropped, each part padded to two digits.
        timer.SetTimeState(3725.5f, true, () => done = true);
        Assert.Equal("01:02:05", string.Join(":", Array.ConvertAll(texts, text => text.text)));
        // A one-second running countdown must call back within three seconds and end on 00:00:00.
        timer.SetTimeState(1f, true, () => done = true);
        Assert.True(EngineHost.RunUntil(() => done, 3f));
        Assert.Equal("00:00:00", string.Join(":", Array.ConvertAll(texts, text => text.text)));

        PageGroup group = MakeGroup(out Page first, out Page second);
        LockedContentView locked = second.gameObject.AddComponent<LockedContentView>();
        Program.Set(locked, ("_pageGroup", group), ("_hintText", Program.Child<TextMeshProUGUI>(second.gameObject)));
        group.gameObject.SetActive(true);
        EngineHost.Frame();
        // The view switches its group to its own page and writes the hint into that page's text.
        locked.ShowLockedView("Win 3 fights first");

        Assert.Equal(second, group.CurrentPage);
        Assert.Equal("Win 3 fights first", second.GetComponentInChildren<TMP_Text>(true).text);
    }

    /// <summary>The content scrolled up to the height, as a drag moves it.</summary>
    private static void Scroll(ScrollRect scroll, float position, float contentY)
    {
        scroll.velocity = new Vector2(0f, 1f);
        scroll.content.anchoredPosition = new Vector2(0f, contentY);
        scroll.verticalNormalizedPosition = position;
    }
}
