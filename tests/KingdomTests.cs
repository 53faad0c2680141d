/*
 * End-to-end tests of the kingdom map. Each test starts the game world, lays out a kingdom with
 * KingdomStage and loads its scene. It then drives the scene through taps, pointer events and
 * frames, checking MapDataController, Player and EncounterManager as it goes. Begin and Start set
 * the shared state every test relies on: a stored English language and a finished tutorial. Begin
 * must also fill the fog grid before World.Load, so the scene starts from that grid. Several tests
 * follow a whole path, from a tap through walking and dialogue to the Encounter scene or another
 * kingdom, waiting with EngineHost.RunUntil under a time limit rather than a fixed number of
 * frames.
 */
using System.Linq;
using SyradexSword;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class KingdomTests
{
    /// <summary>
    /// The middle tile of the kingdom, where the figure stands after Begin and after arriving by
    /// warp or from the world map.
    /// </summary>
    private static readonly CubeIndex Center = new CubeIndex(0, 0, 0);

    /// <summary>A player past the tutorial, in the kingdom; the tiles of the given ring come out of the fog first.</summary>
    private static void Begin(Kingdom kingdom = Kingdom.Rhyboflaven, int revealedRing = -1)
    {
        Start();
        KingdomStage.Prepare();
        MapDataController map = MapDataController.Instance;
        // The grid is sized by the number of tiles KingdomStage lays out, so every index passed to
        // RevealTile below falls inside it.
        map.LoadGrid(kingdom, KingdomStage.Indices().Count());
        // Only tiles whose distance from the center equals revealedRing are uncovered, and this
        // happens before World.Load so the scene builds its fog and quests from the changed grid.
        foreach (CubeIndex index in KingdomStage.Indices().Where(index => KingdomStage.Distance(index) == revealedRing))
        {
            // RevealTile takes the ChildIndex of a tile, its position in the grid, not its cube
            // index; the grid checks later in this class index the same way.
            map.RevealTile(kingdom, KingdomStage.ChildIndex(index));
        }
        World.Load(kingdom.ToString());
    }

    /// <summary>A player past the tutorial who has chosen English.</summary>
    private static void Start()
    {
        World.Start();
        // The language is stored before any text is shown, so the dialogue lines checked later
        // come out in English.
        PlayerPrefs.SetString(Localizer.LanguagePrefKey, "en-US");
        Player.Instance.TutorialIndex = 5;
    }

    private static MapPlayer Figure()
    {
        return Object.FindObjectOfType<MapPlayer>();
    }

    private static Button ModalButton(string field)
    {
        // Reads a private Button field of the scene's ModalWindow by name, such as _confirmButton
        // or _cancelButton, so a test can press the dialog's answers.
        return (Button)World.Get(Object.FindObjectOfType<ModalWindow>(), field);
    }

    [Fact]
    public void QuestsLieAroundThePlayerAndAPickedQuestWalksTalksAndStartsItsEncounter()
    {
        Begin();
        // The figure starts on the center tile; the six quests are expected on ring 1, exactly one
        // of them the story quest with StoryIndex 0 and the rest plain quests with -1.
        Assert.Same(KingdomStage.Tile(Center), Figure().CurrentTile);
        QuestItem[] quests = Object.FindObjectsOfType<QuestItem>();
        Assert.Equal(6, MapDataController.ActiveQuestTiles.Count);
        Assert.All(MapDataController.ActiveQuestTiles, index => Assert.Equal(1, KingdomStage.Distance(index)));
        Assert.Single(quests, quest => quest.StoryIndex == 0);
        QuestItem first = quests.First(quest => quest.StoryIndex == -1);
        QuestItem second = quests.Last(quest => quest.StoryIndex == -1);
        QuestController controller = Object.FindObjectOfType<QuestController>();

        // The second tap comes while the figure walks to the first quest and must not change
        // SelectedInfo; the very same QuestInfo object is expected.
        KingdomStage.Tap(first);
        QuestInfo picked = controller.SelectedInfo;
        KingdomStage.Tap(second);
        Assert.Same(picked, controller.SelectedInfo);
        // The walk is done once the figure's tile is the quest's tile and the dialogue's Buttons
        // object exists; both are needed before Continue can be called.
        Assert.True(EngineHost.RunUntil(() => Figure().CurrentTile.index.Equals(first.Index) && GameObject.Find("Buttons") != null, 10f));
        // Difficulty and index are taken before the dialogue continues, so they can be compared
        // with what EncounterManager and MapDataController hold once the Encounter scene has
        // loaded.
        QuestDifficulty difficulty = KingdomStage.Tile(first.Index).Difficulty;
        CubeIndex index = first.Index;
        Object.FindObjectOfType<DialogueRandomController>().Continue();
        World.WaitForScene("Encounter");

        Assert.Equal(difficulty, EncounterManager.QuestDifficulty);
        Assert.Equal("Rhyboflaven", EncounterManager.EncounterInfo.name);
        Assert.Equal(index, MapDataController.Instance.PlayerCubePosition);
    }

    [Fact]
    public void AStoryQuestIsTalkedThroughAndStartsWithItsOwnEncounter()
    {
        Begin();
        QuestItem story = Object.FindObjectsOfType<QuestItem>().Single(quest => quest.StoryIndex == 0);
        // Cleared first so the name check after the scene change proves this tap chose the story
        // quest and did not keep an old one.
        EncounterManager.StoryQuest = null;

        KingdomStage.Tap(story);
        Assert.True(EngineHost.RunUntil(() => GameObject.Find("DialoguePanel") != null, 10f));
        DialogueStoryController dialogue = Object.FindObjectOfType<DialogueStoryController>();
        // The line and its speaker's name, in the chosen language.
        TMPro.TMP_Text[] balloon = GameObject.Find("Balloon").GetComponentsInChildren<TMPro.TMP_Text>();
        Assert.Equal(new[] { "Trollblins on the road again. They come from the hills.", "Prohyas" }, new[] { balloon[0].text, balloon[1].text });
        // The first Continue only moves to the next line, so the panel must still be there; the
        // second one leaves for the Encounter scene.
        dialogue.Continue();
        Assert.NotNull(GameObject.Find("DialoguePanel"));
        dialogue.Continue();
        World.WaitForScene("Encounter");

        Assert.Equal("Story00", EncounterManager.StoryQuest.name);
        // The encounter is the story quest's own EncounterInfo, the same object, not one chosen
        // for the tile.
        Assert.Same(EncounterManager.StoryQuest.EncounterInfo, EncounterManager.EncounterInfo);
    }

    [Fact]
    public void ScatteredQuestsArePickedOnceFromTheUncoveredGround()
    {
        // Ring 4 is uncovered before load, so quests can be scattered over it besides the six on
        // ring 1.
        Begin(revealedRing: 4);
        QuestItem[] scattered = Object.FindObjectsOfType<QuestItem>().Where(quest => KingdomStage.Distance(quest.Index) == 4).ToArray();
        // 15 % of the 24 tiles of ring 4.
        Assert.Equal(4, scattered.Length);

        KingdomController kingdom = Object.FindObjectOfType<KingdomController>();
        // The player is walked to Town1 through the controller, with its own OnReachedTown as the
        // callback run on arrival.
        kingdom.MovePlayerToTown(KingdomStage.Tile(KingdomStage.Town1), kingdom.OnReachedTown);
        Assert.True(EngineHost.RunUntil(() => Figure().CurrentTile.index.Equals(KingdomStage.Town1), 10f));
        // One more frame lets the arrival handling finish before the quests are counted again.
        EngineHost.Frame();

        // Assert.Equal compares the sequences item by item, so the same QuestItem objects must
        // still be there in the same order: reaching a town does not deal the scattered quests
        // again.
        Assert.Equal(scattered, Object.FindObjectsOfType<QuestItem>().Where(quest => KingdomStage.Distance(quest.Index) == 4));
    }

    [Fact]
    public void ARevealedTileLosesItsFogAndIsKeptInTheMapState()
    {
        Begin();
        CubeIndex index = new CubeIndex(3, -3, 0);
        MapTile tile = KingdomStage.Tile(index);
        // _cloud is the tile's fog object, read through World.Get because the field is private.
        GameObject cloud = (GameObject)World.Get(tile, "_cloud");
        Assert.True(cloud.activeSelf);

        tile.RevealArea();

        Assert.False(cloud.activeSelf);
        // LoadGrid with a size of 0 still returns the grid kept for Rhyboflaven; the revealed
        // tile's entry is 1 while its outer neighbour (4, -4, 0) stays 0, so RevealArea did not
        // uncover that tile.
        Assert.Equal(1, MapDataController.Instance.LoadGrid(Kingdom.Rhyboflaven, 0)[KingdomStage.ChildIndex(index)]);
        Assert.Equal(0, MapDataController.Instance.LoadGrid(Kingdom.Rhyboflaven, 0)[KingdomStage.ChildIndex(new CubeIndex(4, -4, 0))]);
    }

    [Fact]
    public void ATownShowsItsButtonsOnlyAfterTheFirstTownWasVisited()
    {
        Begin();
        MapTown home = KingdomStage.Tile(Center).GetComponentInChildren<MapTown>();
        // The home town's buttons start hidden even though the first town already counts as
        // visited.
        Assert.False(((GameObject)World.Get(home, "_buttons")).activeSelf);
        Assert.True(Player.Instance.VisitedFirstTown);
        // One hit point left, so the full heal on reaching the other town can be seen.
        Player.Instance.Party.Heroes[0].HitPoints.Current = 1f;

        MapTown other = KingdomStage.Tile(KingdomStage.Town1).GetComponentInChildren<MapTown>();
        KingdomStage.Tap(other);
        Assert.True(EngineHost.RunUntil(() => ((GameObject)World.Get(other, "_buttons")).activeSelf, 10f));

        // Arriving makes Town1 the last visited town and records town 1 of the kingdom as found.
        Assert.Equal(KingdomStage.Town1, MapDataController.Instance.LastVisitedTown);
        Assert.True(MapDataController.Instance.HasTown(Kingdom.Rhyboflaven, 1));
        Assert.Equal(Player.Instance.Party.Heroes[0].HitPoints.Maximum, Player.Instance.Party.Heroes[0].HitPoints.Current);
    }

    [Fact]
    public void AWarpAsksFirstThenTakesTheRevivedPartyToTheOtherKingdomsTown()
    {
        Begin();
        WarpTile warp = KingdomStage.Tile(KingdomStage.Warp).GetComponentInChildren<WarpTile>();
        // The second hero is knocked out first so the revive on warping can be checked.
        Player.Instance.Party.Heroes[1].HitPoints.Current = 0f;

        KingdomStage.Tap(warp);
        // Cancel must leave the player in Rhyboflaven; the frame gives a scene change the chance
        // to start before the check.
        Program.Press(ModalButton("_cancelButton"));
        EngineHost.Frame();
        Assert.Equal("Rhyboflaven", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        KingdomStage.Tap(warp);
        Program.Press(ModalButton("_confirmButton"));
        // After DinosaurKingdom loads, one frame more lets its setup place the figure before the
        // checks.
        World.WaitForScene("DinosaurKingdom");
        EngineHost.Frame();

        Assert.True(Player.Instance.Party.Heroes[1].IsAlive);
        Assert.Equal(Kingdom.DinosaurKingdom, MapDataController.Instance.LastVisitedKingdom);
        Assert.Same(KingdomStage.Tile(Center), Figure().CurrentTile);
        // Arriving by warp registers town 0 of the new kingdom and puts the figure on the center
        // tile.
        Assert.True(MapDataController.Instance.HasTown(Kingdom.DinosaurKingdom, 0));
    }

    [Fact]
    public void OnlyAShortStillTapCounts()
    {
        Begin();
        WarpTile warp = KingdomStage.Tile(KingdomStage.Warp).GetComponentInChildren<WarpTile>();
        GameObject modal = (GameObject)World.Get(Object.FindObjectOfType<ModalWindow>(), "_panel");
        // The same press event at the origin is reused for each still down and up.
        PointerEventData press = new PointerEventData(EventSystem.current) { position = Vector2.zero };

        ExecuteEvents.Execute(warp.gameObject, press, ExecuteEvents.pointerDownHandler);
        // Released 40 units away from where it went down: a drag, so no dialog opens.
        ExecuteEvents.Execute(warp.gameObject, new PointerEventData(EventSystem.current) { position = new Vector2(40f, 0f) }, ExecuteEvents.pointerUpHandler);
        Assert.False(modal.activeSelf);
        ExecuteEvents.Execute(warp.gameObject, press, ExecuteEvents.pointerDownHandler);
        // Held for more than 0.6 seconds of game time before release, too long to count; the 5
        // second limit only bounds the wait.
        float until = Time.time + 0.6f;
        EngineHost.RunUntil(() => Time.time > until, 5f);
        ExecuteEvents.Execute(warp.gameObject, press, ExecuteEvents.pointerUpHandler);
        Assert.False(modal.activeSelf);
        KingdomStage.Tap(warp);
        // A plain KingdomStage.Tap does open the warp's dialog, so the two refusals above come
        // from movement and time, not from the tile.
        Assert.True(modal.activeInHierarchy);
    }

    [Fact]
    public void AWonStoryQuestRaisesTheDifficultySendsItsEventAndShowsTheBanner()
    {
        Start();
        // Position and result are set before KingdomStage.Prepare and World.Load, so the kingdom
        // handles the won story quest as it loads, in place of Begin's fresh start.
        MapDataController.Instance.SetPlayerPosition(Kingdom.Rhyboflaven, KingdomStage.Story, Vector3.one);
        MapDataController.Instance.SetEncounterResult(EncounterResult.Succes);
        KingdomStage.Prepare();
        World.Load("Rhyboflaven");

        Difficulty difficulty = Player.Instance.Difficulty;
        // One story win leaves EnemyLevel 2, MaxWaveBudget 24 and StoryIndex moved on to 1.
        Assert.Equal(2, difficulty.EnemyLevel);
        Assert.Equal(24, difficulty.MaxWaveBudget);
        Assert.Equal(1, Player.Instance.StoryIndex);
        // Debug.Lines collects the log output, so the analytics event is checked by its text.
        Assert.Contains("Log: [ANALYTICS] Story00 Completed", Debug.Lines);
        Assert.True(GameObject.Find("QuestComplete").activeSelf);
        // The tile (1, 2, -3) is uncovered as part of the win.
        Assert.True(KingdomStage.Tile(new CubeIndex(1, 2, -3)).IsRevealed());
    }

    [Fact]
    public void TheStoryListGivesTheActiveQuestAndOnlyLogsAnIndexPastItsEnd()
    {
        World.Start();
        StoryQuests story = Resources.Load<StoryQuests>("StoryQuests");
        // With StoryIndex 1 the active quest is Story01; index 2 lies past the end of the list, so
        // GetQuest returns null and writes an error line instead of throwing.
        Player.Instance.StoryIndex = 1;

        Assert.Equal("Story01", story.GetActiveStoryQuests().name);
        Assert.Null(story.GetQuest(2));
        Assert.Contains("Error: Index(2) does not exist in the storyquests", Debug.Lines);
    }

    [Fact]
    public void TheWorldMapShowsThePlayerAndTheOpenTownsAndZoomsIntoAChosenOne()
    {
        Start();
        MapDataController map = MapDataController.Instance;
        // The world map is loaded without Begin, so the grid and story position it reads are set
        // up here by hand.
        map.LoadGrid(Kingdom.Rhyboflaven, KingdomStage.Indices().Count());
        map.StoryQuestPosition = new Vector3(1f, 2f, 0f);
        Player.Instance.StoryIndex = 25;
        KingdomStage.Prepare();
        World.Load("Worldmap");

        // The player marker is expected at (5, 5, 0), and Transylbria's town 0 is not drawn at
        // all.
        Assert.Equal(new Vector3(5f, 5f, 0f), Object.FindObjectOfType<WorldmapPlayer>().transform.position);
        Assert.Null(GameObject.Find("TransylbriaTown0"));
        WorldmapTown locked = GameObject.Find("RhyboflavenTown1").GetComponent<WorldmapTown>();
        // A town not yet found shows its _greyedVersion graphic and has no InteractiveMapElement,
        // so it cannot be tapped.
        Assert.Same(World.Get(locked, "_greyedVersion"), locked.GetComponent<SVGImporter.SVGRenderer>().vectorGraphics);
        Assert.Null(locked.GetComponent<InteractiveMapElement>());
        Assert.True(GameObject.Find("Portal").activeSelf);
        Assert.Null(GameObject.Find("StoryCanvas"));

        // Tapping a found town asks first; confirming loads Rhyboflaven with the figure on the
        // center tile.
        KingdomStage.Tap(GameObject.Find("RhyboflavenTown0").GetComponent<InteractiveMapElement>());
        Program.Press(ModalButton("_confirmButton"));
        World.WaitForScene("Rhyboflaven");
        EngineHost.Frame();
        Assert.Same(KingdomStage.Tile(Center), Figure().CurrentTile);
        // Town 0 lies 10 and 10 from the kingdom's corner of the world map.
        Assert.Equal(new Vector3(10f, 10f, 0f), map.PlayerWorldPosition);
    }
}
