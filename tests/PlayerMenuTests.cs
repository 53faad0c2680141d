/*
 * Drives the player menu end to end. FillMenu registers a builder for the PlayerMenu scene that
 * creates two heroes, four sword slots with upgrade buttons, the spare-sword carousel and the
 * closing bar, and the scene loader runs it on load. OpenMenu seeds the player's swords, tutorial
 * step and splints before the load, so the menu wakes on that state. The tests then drag swords
 * and health items onto drop targets, press upgrade buttons and swap heroes, checking the
 * inventory, splints and animator flags. Each ends with NoExceptions to catch errors logged during
 * the frames.
 */
using System.Linq;
using SyradexSword;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using static World;

public class PlayerMenuTests
{
    /// <summary>
    /// References to the scene's parts, filled only when the PlayerMenu scene builder runs; until
    /// the scene loads they are null.
    /// </summary>
    internal class Menu
    {
        public PlayerMenuController Controller;
        public Animator[] Characters;
        public CarouselSword[] Slots;
        public Button[] Upgrades;
        public EquipSwordCarousel Carousel;
        public CanvasGroup Transition;
        public MenuBar Bar;
    }

    /// <summary>
    /// Beside swords 0 to 2 that the heroes start with (the first hero's two and the second hero's one), the
    /// accordion that no hero carries yet.
    /// </summary>
    private static void CollectSwords()
    {
        SwordCollection.Instance.AddSwordToInventory("accordion");
    }

    /// <summary>A sword item that a drag can carry.</summary>
    private static CarouselSword SwordItem(GameObject go)
    {
        // The drag part gets its graphic prefab before the CarouselSword that callers keep is
        // added beside it.
        Program.Set(go.AddComponent<CarouselItemDrag>(), ("_graphic", EngineHost.Prefab("Graphic")));
        return go.AddComponent<CarouselSword>();
    }

    private static EquipSwordCarousel Carousel(GameObject root, Transform dragCanvas)
    {
        // The item prefab is itself built with SwordItem, so every spare the carousel creates can
        // be dragged; dragCanvas may be null where no drag is made.
        return Program.Child<EquipSwordCarousel>(root, ("_content", Program.Child<RectTransform>(root)), ("_dragCanvas", dragCanvas),
            ("_itemPrefab", SwordItem(EngineHost.Prefab("Sword"))));
    }

    /// <summary>
    /// The player menu: the two heroes, a sword panel for each (two slots, their upgrade buttons), the carousel of
    /// spare swords and the bar that closes the menu; addToScene puts more in it before it wakes.
    /// </summary>
    private static Menu FillMenu(System.Action<GameObject, Menu> addToScene = null)
    {
        Menu menu = new Menu();
        // The builder is stored, not run: it runs when the scene loader loads PlayerMenu, so the
        // returned Menu stays empty until then.
        EngineHost.Scenes["PlayerMenu"] = () =>
        {
            GameObject root = new GameObject("PlayerMenu");
            // The root stays inactive while every field is wired, so nothing wakes with a missing
            // reference; Open activates it at the end.
            root.SetActive(false);
            menu.Controller = root.AddComponent<PlayerMenuController>();
            Camera camera = Program.Child<Camera>(root);
            camera.gameObject.AddComponent<Screenshake>();
            menu.Transition = Program.Child<CanvasGroup>(root);
            Transform dragCanvas = Program.Child<RectTransform>(root);
            menu.Characters = new[] { Program.Child<Animator>(root), Program.Child<Animator>(root) };
            // Hero i gets animator i and the Active and SwordMode bool names that the swap test
            // reads back.
            PlayerCharacter[] characters = Enumerable.Range(0, 2).Select(i => Program.Child<PlayerCharacter>(root, ("_characterIndex", i),
                ("_animator", menu.Characters[i]), ("_activeBool", "Active"), ("_swordModeBool", "SwordMode"))).ToArray();
            menu.Carousel = Carousel(root, dragCanvas);
            menu.Slots = new CarouselSword[4];
            menu.Upgrades = new Button[4];
            PlayerInventory[] inventories = new PlayerInventory[2];
            // Slots and buttons are laid out per hero: hero i owns index 2i for the primary sword
            // and 2i+1 for the secondary, so hero 1 uses 2 and 3.
            for (int i = 0; i < 4; i++)
            {
                menu.Slots[i] = SwordItem(Program.Child<RectTransform>(root).gameObject);
                // Each slot gets its own drop event, which the next loop connects to the owning
                // inventory.
                Program.Set(menu.Slots[i].gameObject.AddComponent<CarouselSwordItemDrop>(), ("_onDrop", new UnityEvent()));
                menu.Upgrades[i] = Program.Child<Button>(root);
                Program.Child<TextMeshProUGUI>(menu.Upgrades[i].gameObject);
            }
            for (int i = 0; i < 2; i++)
            {
                // Container order 0 and 1 select the primary and secondary sword, each tied to the
                // matching upgrade button.
                PanelUpgradeContainer[] containers = Enumerable.Range(0, 2).Select(order => Program.Child<PanelUpgradeContainer>(root, ("_sword", order),
                    ("_nextAttackValue", Program.Child<TextMeshProUGUI>(root)), ("_upgradeButton", menu.Upgrades[2 * i + order]))).ToArray();
                inventories[i] = Program.Child<PlayerInventory>(root, ("_primarySword", menu.Slots[2 * i]), ("_secondarySword", menu.Slots[2 * i + 1]),
                    ("_swordCarousel", menu.Carousel), ("_dragCanvas", dragCanvas), ("_upgradeContainers", containers),
                    ("_particleSwordUpgrade", EngineHost.Prefab("Particles")));
                // Both of a hero's slots report drops to that hero's inventory through UpdateDrop.
                menu.Slots[2 * i].GetComponent<CarouselSwordItemDrop>().OnSwordDrop.AddListener(inventories[i].UpdateDrop);
                menu.Slots[2 * i + 1].GetComponent<CarouselSwordItemDrop>().OnSwordDrop.AddListener(inventories[i].UpdateDrop);
            }
            Program.Set(menu.Controller, ("_positionCurve", new AnimationCurve()), ("_scaleCurve", new AnimationCurve()), ("_camera", camera),
                ("_transitionCanvas", menu.Transition), ("_characters", characters), ("_inventories", inventories));
            menu.Bar = Program.Child<MenuBar>(root, ("_transitionCanvas", menu.Transition));
            // Runs while the root is still inactive, so whatever it adds wakes together with the
            // menu.
            addToScene?.Invoke(root, menu);
            Open(root);
        };
        return menu;
    }

    /// <summary>
    /// A player with the accordion spare, at the tutorial step and with the splints, in the player menu (addToScene puts
    /// more in it), loaded through a black transition, its first two frames run.
    /// </summary>
    internal static Menu OpenMenu(int tutorialIndex, float splints, System.Action<GameObject, Menu> addToScene = null)
    {
        World.Start();
        CollectSwords();
        // The step and splints are set before the builder runs, so the menu reads them as it
        // wakes.
        Player.Instance.TutorialIndex = tutorialIndex;
        Player.Instance.Splints = splints;
        Menu menu = FillMenu(addToScene);
        SceneLoader.Instance.LoadScene("PlayerMenu", Color.black);
        World.WaitForScene("PlayerMenu");
        // Two frames let the menu's components wake and fill their panels before the caller acts.
        EngineHost.Frame();
        EngineHost.Frame();
        return menu;
    }

    [Fact]
    public void TheMenuButtonOpensTheMenuAHeroSwapIsLockedBrieflyAndClosingGoesBackToTheLastKingdom()
    {
        World.Start();
        CollectSwords();
        Player.Instance.TutorialIndex = (int)TutorialProgression.Fight2Done;
        Menu menu = FillMenu();
        GameObject hq = new GameObject("HQ");
        hq.SetActive(false);
        GameObject badge = Program.Child<Image>(hq).gameObject;
        // The button gets its own camera and transition canvas; _scene names the scene its click
        // loads.
        ToPlayerMenuButton button = Program.Child<ToPlayerMenuButton>(hq, ("_camera", Program.Child<Camera>(hq)), ("_TransitionCanvas", Program.Child<CanvasGroup>(hq)),
            ("_scene", "PlayerMenu"), ("_newNotification", badge));
        hq.SetActive(true);
        EngineHost.Frame();
        Assert.True(badge.activeSelf);

        // A double click; the test then waits for PlayerMenu only once and checks that nothing was
        // logged as an exception.
        button.Click();
        button.Click();
        World.WaitForScene("PlayerMenu");
        EngineHost.Frame();
        // A swap right after another is ignored while the swap is locked, so hero 1 stays Active
        // and slot 0 shows her wand once the panels refill.
        menu.Controller.OnPlayerSwap();
        menu.Controller.OnPlayerSwap();
        Assert.True(menu.Characters[1].GetBool("Active"));
        Assert.True(EngineHost.RunUntil(() => menu.Slots[0].GetSword().Tag == "wand", 2f));
        // Past the lock, which ends with the panels' refill.
        EngineHost.RunUntil(() => false, 0.05f);
        // Past the lock a swap goes back, clearing hero 1's Active flag.
        menu.Controller.OnPlayerSwap();
        Assert.False(menu.Characters[1].GetBool("Active"));
        // The transition canvas must fade out before the bar closes the menu.
        Assert.True(EngineHost.RunUntil(() => Mathf.Approximately(menu.Transition.alpha, 0f), 2f));
        menu.Bar.CloseCharacterMenu();

        // Closing returns to the scene named after the last visited kingdom.
        World.WaitForScene(MapDataController.Instance.LastVisitedKingdom.ToString());
        NoExceptions();
    }

    [Fact]
    public void ClosingTheMenuDuringTheTutorialGoesToTheTutorialKingdomAtStepTwo()
    {
        World.Start();
        Player.Instance.TutorialIndex = 1;
        GameObject root = new GameObject("Bar");
        CanvasGroup transition = Program.Child<CanvasGroup>(root);
        // The transition starts clear, as in an open menu.
        transition.alpha = 0f;
        MenuBar bar = Program.Child<MenuBar>(root, ("_transitionCanvas", transition));

        bar.CloseCharacterMenu();

        // At tutorial step 1 closing loads the tutorial kingdom and moves the step to 2.
        World.WaitForScene(WorldLoader.TutorialKingdomScene);
        Assert.Equal(2, Player.Instance.TutorialIndex);
        NoExceptions();
    }

    [Fact]
    public void DroppingASwordOnASlotEquipsItAndAnUpgradeSpendsItsSplints()
    {
        // Step 3 is past the menu tutorial, so the carousel offers the spare accordion; 50 splints
        // pay for one upgrade.
        Menu menu = OpenMenu(3, 50f);
        CarouselSword spare = menu.Carousel.Container.GetComponentInChildren<CarouselSword>();
        Sword accordion = spare.GetSword();

        // The drop makes the accordion hero 0's primary sword, and the broadsword it replaces
        // becomes the carousel's selected item.
        DragOnto(spare.gameObject, menu.Slots[0].gameObject);
        Hero hero = Player.Instance.Party.Heroes[0];
        Assert.Equal(accordion, hero.GetSword(hero.PrimarySword));
        Assert.Equal("broadsword", menu.Carousel.GetSelectedSword().Tag);
        Program.Press(menu.Upgrades[0]);

        // The accordion goes from level 0 to 1 and the splints from 50 to 30, a cost of 20.
        Assert.Equal(1, accordion.Level);
        Assert.Equal(30f, Player.Instance.Splints);

        // The second hero carries one sword; a sword dropped on her slot joins the one she had.
        Assert.True(menu.Upgrades[1].interactable);
        menu.Controller.OnPlayerSwap();
        Assert.True(EngineHost.RunUntil(() => menu.Slots[0].GetSword().Tag == "wand", 2f));
        // Her empty second slot has nothing to upgrade.
        Assert.False(menu.Upgrades[1].interactable);
        // The same carousel object, now holding the broadsword, is dropped on the second hero's
        // slot 0.
        DragOnto(spare.gameObject, menu.Slots[0].gameObject);
        Assert.Equal(new[] { "broadsword", "wand" }, Player.Instance.Party.Heroes[1].SwordIndices.Select(i => SwordCollection.Instance.GetSword(i).Tag));
        // Waits past the swap lock before swapping back.
        EngineHost.RunUntil(() => false, 0.3f);
        menu.Controller.OnPlayerSwap();
        Assert.True(EngineHost.RunUntil(() => menu.Slots[0].GetSword() == accordion, 2f));
        NoExceptions();
    }

    [Fact]
    public void AnUpgradeNeedsEnoughSplintsAndADropOnTheSlotBeingDraggedChangesNothing()
    {
        // 25 splints, with the broadsword in slot 0.
        Menu menu = OpenMenu(3, 25f);
        Sword broadsword = menu.Slots[0].GetSword();
        int drops = 0;
        menu.Slots[0].GetComponent<CarouselSwordItemDrop>().OnSwordDrop.AddListener(() => drops++);

        Program.Press(menu.Upgrades[0]);
        broadsword.LevelUp();
        DragOnto(menu.Slots[0].gameObject, menu.Slots[0].gameObject);

        // The broadsword stays at level 0 and the splints at 25, and dragging slot 0 onto itself
        // raised no drop event.
        Assert.Equal(0, broadsword.Level);
        Assert.Equal(25f, Player.Instance.Splints);
        Assert.Equal(0, drops);
        NoExceptions();
    }

    [Fact]
    public void BeforeTheMenuTutorialOnlyTheAccordionIsOffered()
    {
        World.Start();
        CollectSwords();
        // The first hero carries the broadsword twice, which leaves the spear spare beside the accordion.
        Player.Instance.Party.Heroes[0].SetSword(1, SwordCollection.Instance.GetSword(0));
        GameObject root = new GameObject("Menu");
        root.SetActive(false);
        // Created under the inactive root, this carousel fills on the frame after the step is set
        // to 1.
        EquipSwordCarousel tutorial = Carousel(root, null);
        root.SetActive(true);
        Player.Instance.TutorialIndex = 1;
        EngineHost.Frame();
        Player.Instance.TutorialIndex = 2;
        // Created at step 2, this one fills on the next frame with every spare sword.
        EquipSwordCarousel later = Carousel(root, null);
        EngineHost.Frame();

        Assert.Equal(new[] { "accordion" }, tutorial.Container.GetComponentsInChildren<CarouselSword>().Select(item => item.GetSword().Tag));
        Assert.Equal(new[] { "spear", "accordion" }, later.Container.GetComponentsInChildren<CarouselSword>().Select(item => item.GetSword().Tag));
        NoExceptions();
    }

    /// <summary>The health panel of the first hero, with its bar, and a carried item to drop on the hero.</summary>
    private static HealthItemDrop HealthPanel(out Image bar)
    {
        GameObject root = new GameObject("Health");
        root.SetActive(false);
        bar = Program.Child<Image>(root);
        // Two bars, one per hero, each with _fill set and its image's RectTransform; the first
        // image is handed back for the fill checks.
        PlayerMenuHealthBar[] bars = new[] { bar, Program.Child<Image>(root) }.Select(image => Program.Child<PlayerMenuHealthBar>(root, ("_fill", true),
            ("_bar", (RectTransform)image.transform))).ToArray();
        HealthController controller = Program.Child<HealthController>(root, ("_prohyasBar", bars[0]), ("_vambreBar", bars[1]), ("_level", Program.Child<Text>(root)));
        PlayerCharacter character = Program.Child<PlayerCharacter>(root, ("_animator", Program.Child<Animator>(root)), ("_eatTrigger", "Eat"),
            ("_healParticles", EngineHost.Prefab("Particles")), ("_healParticlesPosition", root.transform));
        // The drop target is hero 0's, linked to the health controller that updates the bars and
        // the character that plays the eat animation.
        HealthItemDrop drop = Program.Child<HealthItemDrop>(root, ("_heroIndex", 0), ("_controller", controller), ("_character", character));
        root.SetActive(true);
        return drop;
    }

    private static CarouselHealthItem Carried(string tag, int amount)
    {
        // The item is found by name and must exist exactly once; its CarryAmount is then set to
        // the amount given.
        HealthItem healthItem = HealthCollection.Instance.GetAllItems().Single(item => item.name == tag);
        healthItem.CarryAmount = amount;
        CarouselHealthItem carouselItem = Program.Child<CarouselHealthItem>(new GameObject("Carousel"));
        // Linked with no carousel, which is all a drop needs here.
        carouselItem.LinkCarousel(healthItem, null);
        return carouselItem;
    }

    [Fact]
    public void DroppingAPotionOnAnInjuredHeroHealsItAndUsesItUp()
    {
        World.Start();
        Hero hero = Player.Instance.Party.Heroes[0];
        hero.HitPoints.Current = hero.HitPoints.Maximum / 4f;
        HealthItemDrop drop = HealthPanel(out Image bar);
        CarouselHealthItem potion = Carried("potion", 1);

        DragOnto(potion.gameObject, drop.gameObject);

        // From a quarter of maximum health the potion adds half, giving 0.75 of maximum, and the
        // bar's fill follows at 0.75.
        Assert.Equal(hero.HitPoints.Maximum * 0.75f, hero.HitPoints.Current, 3);
        Assert.Equal(0, potion.GetHealthItem().CarryAmount);
        Assert.Equal(0.75f, bar.fillAmount, 3);
        NoExceptions();
    }

    [Fact]
    public void AHeroAtFullHealthUsesNothingAndOnlyARevivalWorksOnAFallenHero()
    {
        World.Start();
        Hero hero = Player.Instance.Party.Heroes[0];
        HealthItemDrop drop = HealthPanel(out Image bar);
        CarouselHealthItem potion = Carried("potion", 1);
        CarouselHealthItem feather = Carried("phoenix_feather", 1);

        // At full health the potion is not used; at zero health it is refused too, and only the
        // phoenix feather works, reviving the hero to half.
        DragOnto(potion.gameObject, drop.gameObject);
        Assert.Equal(1, potion.GetHealthItem().CarryAmount);
        hero.HitPoints.Current = 0f;
        DragOnto(potion.gameObject, drop.gameObject);
        DragOnto(feather.gameObject, drop.gameObject);

        Assert.Equal(1, potion.GetHealthItem().CarryAmount);
        Assert.Equal(0, feather.GetHealthItem().CarryAmount);
        Assert.Equal(hero.HitPoints.Maximum / 2f, hero.HitPoints.Current, 3);
        NoExceptions();
    }
}
