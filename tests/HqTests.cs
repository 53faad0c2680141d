/*
 * Tests the HQ hub: the page it opens on and how it scrolls, where its door leads at each tutorial
 * stage, and when the away-time recap shows. FillHq registers a scene factory that rebuilds the HQ
 * on every load and writes the new parts into one shared Hq holder, so the holder always points at
 * the latest load. BackAfter sets the player's tutorial step and last-seen time before a load, and
 * the remaining helpers check what the load produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Miteza.Analytics;
using SyradexSword;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static World;

public class HqTests
{
    /// <summary>
    /// Holds the parts of the most recently built HQ; every run of the scene factory replaces its
    /// fields.
    /// </summary>
    private class Hq
    {
        public HqController Controller;
        public Transform Camera;
        public CanvasGroup[] Pages;
        public GameObject[] Arrows;
        public Animator Carousel;
        public Button Door;
        public DialogueRecapController Dialogue;
        public GameObject DoorOpen;
    }

    /// <summary>The HQ scene: the pages, their arrows and the door, and the recap over the closed door.</summary>
    private static Hq FillHq()
    {
        Hq hq = new Hq();
        // The lambda captures hq, so each load of the scene overwrites the same holder's fields.
        EngineHost.Scenes["HQ"] = () =>
        {
            GameObject root = new GameObject("HQ");
            root.SetActive(false);
            hq.Camera = Program.Child<Camera>(root).transform;
            hq.Pages = new[] { Program.Child<CanvasGroup>(root), Program.Child<CanvasGroup>(root), Program.Child<CanvasGroup>(root) };
            hq.Arrows = new[] { Program.Child<Button>(root).gameObject, Program.Child<Button>(root).gameObject };
            hq.Carousel = Program.Child<Animator>(root);
            // Three pages and three raycasters go to the controller in page order, along with the
            // two arrows.
            hq.Controller = Program.Child<HqController>(root, ("_cameraTransform", hq.Camera), ("_buttons", hq.Arrows),
                ("_raycasters", new[] { Program.Child<GraphicRaycaster>(root), Program.Child<GraphicRaycaster>(root), Program.Child<GraphicRaycaster>(root) }),
                ("_canvasGroups", hq.Pages), ("_carouselAnimator", hq.Carousel));
            hq.Door = Program.Child<Button>(root);
            hq.Door.gameObject.AddComponent<HqDoor>();

            DialogueCharacter character = Program.Child<DialogueCharacter>(root, ("_description", Program.Child<Text>(root)));
            character.gameObject.AddComponent<Animator>();
            hq.Dialogue = Program.Child<DialogueRecapController>(root, ("_character", character));
            // The recap starts hidden; the tests read its active state to tell whether the recap
            // showed.
            hq.Dialogue.gameObject.SetActive(false);
            // A bare object whose active state tells the tests whether the recap controller left
            // the door open.
            hq.DoorOpen = new GameObject("DoorOpen");
            hq.DoorOpen.transform.SetParent(root.transform);
            Program.Child<RecapController>(root, ("_transitionCanvas", Program.Child<CanvasGroup>(root)), ("_recap", hq.Dialogue), ("_doorOpen", hq.DoorOpen),
                ("_doorClosed", Program.Child<Image>(root).gameObject), ("_characters", Program.Child<Image>(root).gameObject));
            // World.Open, reached through the using static import, switches on the finished root.
            Open(root);
        };
        return hq;
    }

    /// <summary>A player at the tutorial step back after that many hours away, no recap shown yet in this run.</summary>
    private static void BackAfter(double hours, int tutorialIndex)
    {
        // A static flag, so without this reset a recap shown in an earlier test would block the
        // next one.
        RecapController.HasShownRecap = false;
        Player.Instance.TutorialIndex = tutorialIndex;
        // Stored as the text of the DateTime's binary form; for hours = 40 it is the moment 40
        // hours before now in UTC.
        Player.Instance.LastTime = DateTime.UtcNow.AddHours(-hours).ToBinary().ToString();
    }

    /// <summary>Loads the HQ and sees its door open, with no recap over it.</summary>
    private static void LoadWithoutRecap(Hq hq)
    {
        Load("HQ");
        Assert.False(hq.Dialogue.gameObject.activeSelf);
        Assert.True(hq.DoorOpen.activeSelf);
    }

    private static void WaitForTheScroll(Hq hq)
    {
        // The left arrow coming back on marks the end of a scroll; waits up to a limit of 3.
        Assert.True(EngineHost.RunUntil(() => hq.Arrows[0].activeSelf, 3f));
    }

    [Fact]
    public void TheHubOpensOnTheTrophyPageWhenAskedAndScrollsOnePageAtATimeToTheSwords()
    {
        World.Start();
        Hq hq = FillHq();
        List<string> pages = new List<string>();
        // The page signals are recorded as text, the dictionary form with its user_rank value
        // appended.
        Container.Resolve<AppDictSignal>().Event += (page, section, subsection, data) => pages.Add(page + " " + section + " " + data["user_rank"]);
        Container.Resolve<AppPageSignal>().Event += (page, section, subsection) => pages.Add(page + " " + section);
        // A static flag asking the next load to open on the trophy page.
        HqController.StartInTrophy = true;

        Load("HQ");
        // The pages are 19.2 apart on x: the trophy page at -19.2, the middle page at 0 and the
        // swords at 19.2.
        Assert.Equal(-19.2f, hq.Camera.position.x, 3);
        Assert.True(hq.Pages[0].interactable);
        Assert.False(hq.Pages[1].interactable);
        hq.Controller.OnRightClick();
        // The left click comes while the right scroll is still running and is ignored, so the pair
        // moves one page: from -19.2 to 0.
        hq.Controller.OnLeftClick();
        WaitForTheScroll(hq);
        Assert.Equal(0f, hq.Camera.position.x, 3);
        Assert.True(hq.Pages[1].interactable);
        hq.Controller.OnRightClick();
        WaitForTheScroll(hq);

        Assert.Equal(19.2f, hq.Camera.position.x, 3);
        Assert.True(hq.Pages[2].interactable);
        Assert.False(hq.Carousel.GetBool("Hidden"));
        // Only two page events are heard: home with rank 0 on load, and the sword collection once
        // the swords page is reached.
        Assert.Equal(new[] { "ctn:surely_you_quest:home prequest 0", "ctn:surely_you_quest:sword collection swords" }, pages);
        NoExceptions();
    }

    [Fact]
    public void TheDoorLeadsToTheTutorialKingdomBeforeTheSecondFightElseToTheLastKingdom()
    {
        World.Start();
        Hq hq = FillHq();
        // One step short of Fight2Done, so the door leads to the tutorial kingdom.
        Player.Instance.TutorialIndex = (int)TutorialProgression.Fight2Done - 1;
        Load("HQ");
        // Without the trophy flag the HQ opens on the middle page, at x = 0.
        Assert.Equal(0f, hq.Camera.position.x, 3);
        Program.Press(hq.Door);
        World.WaitForScene("KingdomTutorial");

        Player.Instance.TutorialIndex = (int)TutorialProgression.Fight2Done;
        Load("HQ");
        Program.Press(hq.Door);
        World.WaitForScene(MapDataController.Instance.LastVisitedKingdom.ToString());
        NoExceptions();
    }

    [Fact]
    public void AfterTwoHoursAwayTheRecapShowsOnceAndItsSwordBonusOpensTheLootScreen()
    {
        World.Start();
        English();
        Hq hq = FillHq();
        // Forty hours away make the sword bonus certain: 0.01 + 40 × 0.03 is over 1.
        BackAfter(40, (int)TutorialProgression.Fight2Done);
        FillLootScenes();
        // The total of all sword levels before the visit, so the check below can see the bonus add
        // exactly one level.
        int levels = SwordCollection.Instance.GetAllSwords().Sum(sword => sword.Level);

        Load("HQ");
        Assert.True(hq.Dialogue.gameObject.activeSelf);
        Assert.False(hq.DoorOpen.activeSelf);
        hq.Dialogue.Continue();
        World.WaitForScene("LootScreen");
        // The upgraded sword levels up as the loot screen opens, and continue goes back to the HQ.
        Assert.Equal(levels + 1, SwordCollection.Instance.GetAllSwords().Sum(sword => sword.Level));
        // No new sword comes with the bonus; an owned sword was upgraded instead.
        Assert.Null(SwordLootScreen.NewSword);
        ContinueFromLoot();
        WaitForScene("HQ");
        EngineHost.Frame();
        // IsFromHQ is cleared once the HQ has loaded again and a frame has run.
        Assert.False(SwordLootScreen.IsFromHQ);

        // The recap showed once.
        Assert.False(hq.Dialogue.gameObject.activeSelf);
        Assert.True(hq.DoorOpen.activeSelf);
        NoExceptions();
    }

    [Fact]
    public void NoRecapShowsBeforeTheTutorialEndsOrUnderTwoHoursAway()
    {
        World.Start();
        Hq hq = FillHq();
        // Forty hours away, but one step before Fight2Done.
        BackAfter(40, (int)TutorialProgression.Fight2Done - 1);
        LoadWithoutRecap(hq);

        // Leaves for another scene so the next Load builds the HQ again.
        Load("Encounter");
        // 1.9 hours is just under the two-hour mark.
        BackAfter(1.9, (int)TutorialProgression.Fight2Done);
        LoadWithoutRecap(hq);
        NoExceptions();
    }
}
