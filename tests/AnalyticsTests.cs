/*
 * Drives the analytics trackers through a built page and through the sword detail signal, then
 * reads the calls ADBMobile recorded. OpenPage builds a page whose PageTracker sends a state when
 * the page starts and whose button's InteractionTracker sends an action when pressed. The sword
 * signal sends one more action. Describe flattens each recorded call into one string, so whole
 * calls can be compared at once.
 */
using System.Linq;
using com.adobe.mobile;
using GalnoRex.Content;
using Miteza.Analytics;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

/// <summary>Page views, interactions and sword details tracked through the AnalyticsController (J55).</summary>
public class AnalyticsTests
{
    /// <summary>The call's name, then the keys' values in its context data, in order.</summary>
    private static string Describe(TrackedCall call, params string[] keys)
    {
        // Keys missing from the context data show as "-". For example, Describe(call, "page",
        // "hero") on a call named x with only page=hq in its data gives "x page=hq hero=-".
        return call.Name + " " + string.Join(" ", keys.Select(key => key + "=" + (call.ContextData.TryGetValue(key, out object value) ? value : "-")));
    }

    /// <summary>A page with its tracker and a tracked button, started as a scene load starts them.</summary>
    private static Button OpenPage(string stateCall, string page, bool interactable)
    {
        GameObject root = new GameObject("Page");
        // The root stays inactive until the trackers and their private fields are set. World.Open
        // then starts it, and one frame runs so the page view is sent before the caller presses
        // the button.
        root.SetActive(false);
        Program.Child<PageTracker>(root, ("_stateCall", stateCall), ("_section", AnalyticsSection.swords), ("_sendUserRank", true));
        Button button = Program.Child<Button>(root);
        button.interactable = interactable;
        // The interaction carries its own page and its section quest, and its action reports
        // those, not the page tracker's swords section.
        Program.Set(button.gameObject.AddComponent<InteractionTracker>(), ("_interaction", "surely_you_quest:click:play"), ("_page", page),
            ("_section", AnalyticsSection.quest), ("_content", new[] { new InteractionTracker.TrackingContent { Key = "hero", Value = "knight" } }));
        World.Open(root);
        EngineHost.Frame();
        return button;
    }

    private static SyradexSword.Sword Sword(string slug)
    {
        // Only the slug is set. The sword name in the tracked action comes from the synced
        // content, so without a sync nothing is tracked.
        return Program.Set(ScriptableObject.CreateInstance<SyradexSword.Sword>(), ("_slug", slug));
    }

    [Fact]
    public void PageViewsInteractionsAndSwordDetailsBecomeTrackedStatesAndActionsWithTheirContext()
    {
        DiContainer container = World.Start();
        using (World.Serve())
        {
            // The content is synced online first so dawnblade is known. ResetForTests then drops
            // the calls recorded during start and sync.
            Assert.True(World.Settle(container.Resolve<ContentManager>().SyncAllContent()));
        }
        ADBMobile.ResetForTests();

        Program.Press(OpenPage("ctn:surely_you_quest:hq", "hq", true));
        // With "swords" passed in, the action reports swords as page and section, and Dawnblade as
        // the sword name.
        container.Resolve<SwordDetailSignal.Trigger>().Fire(Sword("dawnblade"), "swords");

        Assert.Equal("ctn:surely_you_quest:hq page=ctn:surely_you_quest:hq section=swords user_rank=1 event_pageview=1 " +
            "auth_requirement=requires authentication orientation=Landscape",
            Describe(ADBMobile.States.Single(), "page", "section", "user_rank", "event_pageview", "auth_requirement", "orientation"));
        // Only the tail of the hierarchy value is checked.
        Assert.EndsWith("|surely_you_quest|swords|none", (string)ADBMobile.States.Single().ContextData["hierachy"]);
        Assert.Equal(new[]
        {
            "surely_you_quest:click:play page=hq section=quest interaction=surely_you_quest:click:play hero=knight content_type=adbp:none event_interaction=1 sword_name=-",
            "ctn:surely_you_quest:sword detail page=swords section=swords interaction=- hero=- content_type=adbp:none event_interaction=- sword_name=Dawnblade",
        }, ADBMobile.Actions.Select(call => Describe(call, "page", "section", "interaction", "hero", "content_type", "event_interaction", "sword_name")));
    }

    [Fact]
    public void NoPageNoStateCallADisabledButtonOrASwordNotInTheContentTracksNothing()
    {
        World.Start();
        ADBMobile.ResetForTests();

        // The first page has no state call and no page; the second has a page but a disabled
        // button. No content was synced, so the sword is unknown, and none of these records a
        // state or an action.
        Program.Press(OpenPage(string.Empty, string.Empty, true));
        Program.Press(OpenPage(string.Empty, "hq", false));
        World.Container.Resolve<SwordDetailSignal.Trigger>().Fire(Sword("dawnblade"), "swords");

        Assert.Empty(ADBMobile.States);
        Assert.Empty(ADBMobile.Actions);
    }
}
