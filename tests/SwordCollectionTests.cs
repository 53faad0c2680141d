/*
 * Tests the sword collection through its carousel, collection panel and info panel, and through
 * the inventory itself. Each panel's object tree is built by hand and its serialized fields are
 * set by name while the root is inactive. A listener on the SwordDetailSignal records each firing
 * as the sword's tag and the page, so a test can check which views fired it and how often. Swipes
 * are sent as end-drag events on the carousel.
 */
using System.Collections.Generic;
using System.Linq;
using Miteza.Analytics;
using SVGImporter;
using SyradexSword;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Xunit;
using static World;

public class SwordCollectionTests
{
    /// <summary>
    /// Subscribes to the signal resolved from the container and returns the list the handler fills.
    /// The caller reads it after acting, and the handler stays subscribed.
    /// </summary>
    private static List<string> ListenForDetails()
    {
        List<string> details = new List<string>();
        Container.Resolve<SwordDetailSignal>().Event += (sword, page) => details.Add(sword.Tag + " " + page);
        return details;
    }

    /// <summary>A swipe over the carousel, to the left for the next sword.</summary>
    private static void Swipe(Carousel carousel, float distance)
    {
        // Only the pointer's x position carries the swipe. The frame that follows lets the
        // selection change and its listeners run before the caller asserts.
        PointerEventData data = new PointerEventData(EventSystem.current) { position = new Vector2(distance, 0f) };
        ExecuteEvents.Execute(carousel.gameObject, data, ExecuteEvents.endDragHandler);
        EngineHost.Frame();
    }

    [Fact]
    public void TheCollectionShowsOwnedSwordsAndLockedOnesAsSilhouettesAndFiresTheDetailSignalAfterTheFirstView()
    {
        World.Start();
        // English is set before any localized text is read.
        English();
        SwordCollection.Instance.AddSwordToInventory("broadsword");
        List<string> details = ListenForDetails();
        GameObject root = new GameObject("SwordPage");
        // The root stays inactive until Open, so every component has its fields in place before it
        // wakes.
        root.SetActive(false);
        SwordCarousel carousel = Program.Child<SwordCarousel>(root, ("_content", Program.Child<RectTransform>(root)), ("_unequippedOnly", false),
            ("_itemPrefab", EngineHost.Prefab("Sword").AddComponent<CarouselSword>()));
        SVGImage holder = Program.Child<SVGImage>(root);
        SVGImage silhouette = Program.Child<SVGImage>(root);
        TextLocalizer description = Program.Child<TextLocalizer>(root);
        CollectionPanel panel = Program.Child<CollectionPanel>(root, ("_swordCarousel", carousel), ("_swordHolder", holder), ("_swordHolder2", silhouette),
            ("_elementType", Program.Child<SVGImage>(root)), ("_header", Program.Child<TextLocalizer>(root)), ("_description", description));
        // The selection-changed event is wired to UpdatePanel by hand, so each swipe refreshes the
        // panel.
        UnityEvent selectionChanged = new UnityEvent();
        selectionChanged.AddListener(panel.UpdatePanel);
        Program.Set(carousel, ("_onSelectionChanged", selectionChanged));
        Open(root);
        EngineHost.Frame();

        // The first selection, the accordion, is not owned, so it shows as a black figure with the
        // silhouette image active.
        Assert.Equal("accordion", carousel.GetSelectedSword().Tag);
        Assert.Equal(Color.black, holder.color);
        Assert.True(silhouette.gameObject.activeSelf);
        Swipe(carousel, -400f);
        Sword broadsword = carousel.GetSelectedSword();
        Assert.Equal("broadsword", broadsword.Tag);
        Assert.Equal(Color.white, holder.color);
        Assert.False(silhouette.gameObject.activeSelf);
        Assert.Equal(broadsword.Description, description.DynamicText);
        // Swiping away and back to the broadsword views it a second time, yet the signal is
        // expected exactly once.
        Swipe(carousel, 400f);
        Swipe(carousel, -400f);

        Assert.Equal(new[] { "broadsword ctn:surely_you_quest:sword detail" }, details);
        NoExceptions();
    }

    [Fact]
    public void TheDetailPanelShowsOneSwordUntilClosedAndFiresTheDetailSignal()
    {
        World.Start();
        English();
        List<string> details = ListenForDetails();
        GameObject root = new GameObject("Info");
        root.SetActive(false);
        GameObject panel = Program.Child<MenuPanel>(root).gameObject;
        TMPro.TextMeshProUGUI attack = Program.Child<TMPro.TextMeshProUGUI>(root);
        InfoPanel info = Program.Child<InfoPanel>(root, ("_panel", panel), ("_item", Program.Child<SVGImage>(root)), ("_background", Program.Child<SVGImage>(root)),
            ("_ability", Program.Child<SVGImage>(root)), ("_typeIcon", Program.Child<SVGImage>(root)), ("_header", Program.Child<TMPro.TextMeshProUGUI>(root)),
            ("_abilityDescription", Program.Child<TMPro.TextMeshProUGUI>(root)), ("_attack", attack));
        Open(root);
        // The spear is raised to level 2 before it is shown; the attack text then reads 17.
        Sword spear = SwordCollection.Instance.GetSwordByTag("spear");
        spear.ApplyLevel(2);

        // A second ShowPanel for the wand while the spear is open is expected to change nothing:
        // the attack text stays 17, and the signal lists only the spear.
        InfoPanel.ShowPanel(spear);
        InfoPanel.ShowPanel(SwordCollection.Instance.GetSwordByTag("wand"));
        Assert.True(panel.activeSelf);
        Assert.Equal("17", attack.text);
        info.ClosePanel();
        // Closing does not hide the panel at once, so the test waits up to 2 seconds for it to go
        // inactive.
        Assert.True(EngineHost.RunUntil(() => !panel.activeSelf, 2f));

        Assert.Equal(new[] { "spear ctn:surely_you_quest:sword detail" }, details);
        NoExceptions();
    }

    [Fact]
    public void ANewSwordCountsTowardTheTrophyAndIsMarkedNewAndOneAlreadyOwnedLevelsUp()
    {
        World.Start();
        SwordCollection swords = SwordCollection.Instance;

        // The second add is a duplicate. The asserts expect it to level the accordion up to 1
        // while the sword keeps its new flag and the list stays at four swords.
        swords.AddSwordToInventory("accordion");
        swords.AddSwordToInventory("accordion");

        Sword accordion = swords.GetSwordByTag("accordion");
        Assert.Equal(new[] { "broadsword", "spear", "wand", "accordion" }, swords.GetAllSwords().Select(sword => sword.Tag));
        Assert.Equal(1, accordion.Level);
        Assert.True(accordion.IsNewSword);
        // With four swords owned, the collector trophy is complete.
        Trophy collector = TrophyController.Instance.Trophies.Single(trophy => trophy.Title == "[trophy_collector]");
        Assert.True(collector.IsCompleted);

        // A new sword of the accordion's element comes in at its level, and a duplicate of it levels it up too.
        Sword sabre = Asset<Sword>(("_tag", "sabre"), ("_elementType", accordion.ElementType));
        swords.AddSwordToInventory(sabre);
        Assert.Equal(1, sabre.Level);
        swords.AddSwordToInventory(sabre);
        Assert.Equal(2, sabre.Level);
        NoExceptions();
    }
}
