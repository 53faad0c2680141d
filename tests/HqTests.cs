using System;
using System.Collections.Generic;
using Miteza.Analytics;
using SyradexSword;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static SceneParts;

public class HqTests
{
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
        EngineHost.Scenes["HQ"] = () =>
        {
            GameObject root = new GameObject("HQ");
            root.SetActive(false);
            hq.Camera = Add<Camera>(root).transform;
            hq.Pages = new[] { Add<CanvasGroup>(root), Add<CanvasGroup>(root), Add<CanvasGroup>(root) };
            hq.Arrows = new[] { Add<Button>(root).gameObject, Add<Button>(root).gameObject };
            hq.Carousel = Add<Animator>(root);
            hq.Controller = Add<HqController>(root, ("_cameraTransform", hq.Camera), ("_buttons", hq.Arrows),
                ("_raycasters", new[] { Add<GraphicRaycaster>(root), Add<GraphicRaycaster>(root), Add<GraphicRaycaster>(root) }),
                ("_canvasGroups", hq.Pages), ("_carouselAnimator", hq.Carousel));
            hq.Door = Add<Button>(root);
            hq.Door.gameObject.AddComponent<HqDoor>();

            DialogueCharacter character = Add<DialogueCharacter>(root, ("_description", Add<Text>(root)));
            character.gameObject.AddComponent<Animator>();
            hq.Dialogue = Add<DialogueRecapController>(root, ("_character", character));
            hq.Dialogue.gameObject.SetActive(false);
            hq.DoorOpen = new GameObject("DoorOpen");
            hq.DoorOpen.transform.SetParent(root.transform);
            Add<RecapController>(root, ("_transitionCanvas", Add<CanvasGroup>(root)), ("_recap", hq.Dialogue), ("_doorOpen", hq.DoorOpen),
                ("_doorClosed", Add<Image>(root).gameObject), ("_characters", Add<Image>(root).gameObject));
            Open(root);
        };
        return hq;
    }

    private static void Load(string scene)
    {
        SceneLoader.Instance.LoadScene(scene, false, false);
        World.WaitForScene(scene);
        EngineHost.Frame();
    }

    private static void WaitForTheScroll(Hq hq)
    {
        Assert.True(EngineHost.RunUntil(() => hq.Arrows[0].activeSelf, 3f));
    }

    [Fact]
    public void TheHubOpensOnTheTrophyPageWhenAskedAndScrollsOnePageAtATimeToTheSwords()
    {
        World.Start();
        Hq hq = FillHq();
        List<string> pages = new List<string>();
        Container.Resolve<AppDictSignal>().Event += (page, section, subsection, data) => pages.Add(page + " " + section + " " + data["user_rank"]);
        Container.Resolve<AppPageSignal>().Event += (page, section, subsection) => pages.Add(page + " " + section);
        HqController.StartInTrophy = true;

        Load("HQ");
        Assert.Equal(-19.2f, hq.Camera.position.x, 3);
        Assert.True(hq.Pages[0].interactable);
        Assert.False(hq.Pages[1].interactable);
        hq.Controller.OnRightClick();
        hq.Controller.OnLeftClick();
        WaitForTheScroll(hq);
        Assert.Equal(0f, hq.Camera.position.x, 3);
        Assert.True(hq.Pages[1].interactable);
        hq.Controller.OnRightClick();
        WaitForTheScroll(hq);

        Assert.Equal(19.2f, hq.Camera.position.x, 3);
        Assert.True(hq.Pages[2].interactable);
        Assert.False(hq.Carousel.GetBool("Hidden"));
        Assert.Equal(new[] { "ctn:surely_you_quest:home prequest 0", "ctn:surely_you_quest:sword collection swords" }, pages);
        NoExceptions();
    }

    [Fact]
    public void TheDoorLeadsToTheTutorialKingdomBeforeTheSecondFightElseToTheLastKingdom()
    {
        World.Start();
        Hq hq = FillHq();
        Player.Instance.TutorialIndex = (int)TutorialProgression.Fight2Done - 1;
        Load("HQ");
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
        RecapController.HasShownRecap = false;
        Player.Instance.TutorialIndex = (int)TutorialProgression.Fight2Done;
        // Forty hours away make the sword bonus certain: 0.01 + 40 × 0.03 is over 1.
        Player.Instance.LastTime = DateTime.UtcNow.AddHours(-40).ToBinary().ToString();

        Load("HQ");
        Assert.True(hq.Dialogue.gameObject.activeSelf);
        Assert.False(hq.DoorOpen.activeSelf);
        hq.Dialogue.Continue();
        World.WaitForScene("LootScreen");
        Assert.Contains(SwordLootScreen.NewSword, SwordCollection.Instance.GetAllSwords());
        Assert.True(SwordLootScreen.IsFromHQ);

        Load("HQ");
        Assert.False(hq.Dialogue.gameObject.activeSelf);
        Assert.True(hq.DoorOpen.activeSelf);
        NoExceptions();
    }

    [Fact]
    public void NoRecapShowsBeforeTheTutorialEndsOrUnderTwoHoursAway()
    {
        World.Start();
        Hq hq = FillHq();
        RecapController.HasShownRecap = false;
        Player.Instance.TutorialIndex = (int)TutorialProgression.Fight2Done - 1;
        Player.Instance.LastTime = DateTime.UtcNow.AddHours(-40).ToBinary().ToString();
        Load("HQ");
        Assert.False(hq.Dialogue.gameObject.activeSelf);
        Assert.True(hq.DoorOpen.activeSelf);

        Load("Encounter");
        RecapController.HasShownRecap = false;
        Player.Instance.TutorialIndex = (int)TutorialProgression.Fight2Done;
        Player.Instance.LastTime = DateTime.UtcNow.AddHours(-1.9).ToBinary().ToString();
        Load("HQ");
        Assert.False(hq.Dialogue.gameObject.activeSelf);
        Assert.True(hq.DoorOpen.activeSelf);
        NoExceptions();
    }
}
