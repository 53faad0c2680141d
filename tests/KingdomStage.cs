/*
 * Builds kingdom scenes and the world map in code for the map tests, and gives those tests helpers
 * to find and tap things. Prepare registers a factory for each Kingdom value, one for the world
 * map and one for the tutorial kingdom; every load runs Fill or FillWorldmap under a root that
 * stays inactive until it is fully wired. Indices is the single list of hex positions: Fill makes
 * one tile for each entry in that order, so ChildIndex and Distance can describe a tile by its
 * cube coordinates alone.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// What a kingdom scene holds (its file is not written): a hex map of radius 4 around town 0 at the
/// center, its first two rings revealed from the start, with town 1, a warp to the next kingdom's town 0,
/// the story quest of index 0 and one unwalkable tile out on ring 2, and quests everywhere else; the player,
/// camera, fog, quest markers and dialogues.
/// </summary>
public static class KingdomStage
{
    /// <summary>
    /// Each special tile lies at distance 2 from the center, e.g. Town1 gives (2 + 2 + 0) / 2 = 2,
    /// on the outer ring that is revealed from the start.
    /// </summary>
    public static readonly CubeIndex Town1 = new CubeIndex(2, -2, 0);
    public static readonly CubeIndex Warp = new CubeIndex(-2, 2, 0);
    public static readonly CubeIndex Story = new CubeIndex(0, 2, -2);
    public static readonly CubeIndex Rock = new CubeIndex(0, -2, 2);

    /// <summary>Registers the scene of each kingdom; the tutorial kingdom is the first kingdom's map with addToTutorial's parts.</summary>
    public static void Prepare(System.Action<GameObject> addToTutorial = null)
    {
        foreach (Kingdom kingdom in System.Enum.GetValues(typeof(Kingdom)))
        {
            // Since C# 5 the foreach variable is fresh on each pass, so each lambda builds its own
            // kingdom.
            EngineHost.Scenes[kingdom.ToString()] = () => Fill(kingdom);
        }
        EngineHost.Scenes["Worldmap"] = FillWorldmap;
        EngineHost.Scenes[WorldLoader.TutorialKingdomScene] = () => Fill(Kingdom.Rhyboflaven, addToTutorial);
    }

    /// <summary>
    /// The world map: the player's figure (with town 0 of Rhyboflaven as its fallback), that town and its
    /// town 1, town 0 of Transylbria, and the story quest's marker.
    /// </summary>
    private static void FillWorldmap()
    {
        GameObject root = new GameObject("Worldmap");
        root.SetActive(false);
        Camera camera = Program.Child<Camera>(root);
        // Town 0 of Rhyboflaven at (5, 5) is the figure's fallback; town 1 sits at (7, 5) and
        // Transylbria's town 0 at (20, 5).
        WorldmapTown home = WorldmapTown(root, Kingdom.Rhyboflaven, 0, new Vector3(5f, 5f, 0f));
        Program.Child<WorldmapController>(root, ("_camera", camera), ("_zoomTime", 0.2f),
            ("_player", Program.Child<WorldmapPlayer>(root, ("_fallbackTown", home.transform))));
        WorldmapTown(root, Kingdom.Rhyboflaven, 1, new Vector3(7f, 5f, 0f));
        WorldmapTown(root, Kingdom.Transylbria, 0, new Vector3(20f, 5f, 0f));
        GameObject story = World.Part(root, "StoryQuest");
        World.Add<WorldmapStoryQuest>(story, ("_portal", World.Part(story, "Portal")), ("_canvas", World.Part(story, "StoryCanvas")));
        root.SetActive(true);
    }

    private static WorldmapTown WorldmapTown(GameObject root, Kingdom kingdom, int id, Vector3 position)
    {
        // Named after its kingdom and id, e.g. RhyboflavenTown1.
        GameObject town = World.Part(root, kingdom + "Town" + id);
        town.transform.position = position;
        town.AddComponent<SVGImporter.SVGRenderer>();
        return World.Add<WorldmapTown>(town, ("_kingdom", kingdom), ("_townId", id), ("_greyedVersion", ScriptableObject.CreateInstance<SVGImporter.SVGAsset>()));
    }

    /// <summary>A short tap, as the player's finger gives it.</summary>
    public static void Tap(Component target)
    {
        // Down and up share one event at (100, 100), so the tap has no movement between them.
        PointerEventData data = new PointerEventData(EventSystem.current) { position = new Vector2(100f, 100f) };
        ExecuteEvents.Execute(target.gameObject, data, ExecuteEvents.pointerDownHandler);
        ExecuteEvents.Execute(target.gameObject, data, ExecuteEvents.pointerUpHandler);
    }

    public static MapTile Tile(CubeIndex index)
    {
        // Reads the grid of the first KingdomController found in the loaded scenes.
        return Object.FindObjectOfType<KingdomController>().KingdomGrid.TileAt(index);
    }

    /// <summary>The tile's place among the grid's children, which its reveal flag is kept by.</summary>
    public static int ChildIndex(CubeIndex index)
    {
        // A linear search over the 61 indices in creation order; it returns -1 for a position
        // outside the map.
        return Indices().ToList().IndexOf(index);
    }

    public static int Distance(CubeIndex index)
    {
        // Cube distance is half the sum of the absolute coordinates; for Rock (0, -2, 2) that is
        // (0 + 2 + 2) / 2 = 2.
        return (Mathf.Abs(index.x) + Mathf.Abs(index.y) + Mathf.Abs(index.z)) / 2;
    }

    private static void Fill(Kingdom kingdom, System.Action<GameObject> addToScene = null)
    {
        GameObject root = new GameObject(kingdom.ToString());
        // Inactive until the end, so nothing wakes before its fields and tiles are set.
        root.SetActive(false);

        KingdomController controller = root.AddComponent<KingdomController>();
        Grid grid = Program.Child<Grid>(root);
        QuestController quests = Program.Child<QuestController>(root);
        Transform worldmap = World.Part(root, "Worldmap").transform;
        worldmap.position = new Vector3(-10f, -10f, 0f);
        MapPlayer player = Program.Child<MapPlayer>(root, ("_kingdomController", controller), ("_graphic", World.Part(root, "Figure")),
            ("_worldmap", worldmap), ("_walkSpeed", 100f));
        KingdomCamera camera = Program.Child<KingdomCamera>(root, ("_moveSpeed", 100f));
        camera.gameObject.AddComponent<Camera>();
        camera.transform.position = new Vector3(0f, 0f, -10f);
        Program.Child<TreasureLine>(root, ("_dotPrefab", EngineHost.Prefab("Dot")));
        Program.Child<RewardBannerLoader>(root, ("_questCompleteBanner", World.Part(root, "QuestComplete")));

        GameObject balloon = World.Part(root, "Balloon");
        balloon.AddComponent<Animator>();
        // The story dialogue controller gets this same panel, while the random dialogue goes
        // through the character below.
        DialogueController panel = Program.Child<DialogueController>(root, ("_panel", World.Part(root, "DialoguePanel", false)),
            ("_balloon", World.Add<DialogueBalloon>(balloon, ("_text", Program.Child<TextMeshProUGUI>(balloon)), ("_animator", balloon.GetComponent<Animator>()),
                ("_leftPointer", World.Part(balloon, "Left")), ("_rightPointer", World.Part(balloon, "Right")),
                ("_leftName", Program.Child<TextMeshProUGUI>(balloon)), ("_rightName", Program.Child<TextMeshProUGUI>(balloon)))));
        GameObject character = World.Part(root, "Character");
        character.AddComponent<Animator>();
        World.Add<DialogueCharacter>(character, ("_description", Program.Child<Text>(character)), ("_buttons", World.Part(character, "Buttons")));

        Program.Set(quests, ("_easyQuestPrefab", Quest("Easy")), ("_mediumQuestPrefab", Quest("Medium")), ("_hardQuestPrefab", Quest("Hard")),
            ("_storyQuestPrefab", Quest("Story")),
            ("_dialoguePanel", panel),
            ("_dialogueStoryController", Program.Child<DialogueStoryController>(root, ("_dialoguePanel", panel), ("_questController", quests))),
            ("_dialogueRandomController", Program.Child<DialogueRandomController>(root, ("_character", character.GetComponent<DialogueCharacter>()),
                ("_questController", quests), ("_lines", new[] { "[quest_random_0]", "[quest_random_1]" }))),
            ("_player", player), ("_camera", camera), ("_kingdomController", controller),
            ("_storyQuestIndicator", Program.Child<ItemIndicator>(root, ("_arrow", World.Part(root, "Arrow")))),
            ("_worldmap", worldmap), ("_defaultEncounterInfo", Resources.Load<EncounterInfo>("EncounterInfos/Rhyboflaven")));

        // Tiles are created in Indices order, which is the order ChildIndex relies on.
        foreach (CubeIndex index in Indices())
        {
            Tile(grid.gameObject, index);
        }

        GameObject cloud = EngineHost.Prefab("Cloud");
        Program.Child<SVGImporter.SVGRenderer>(cloud);
        // The controller gets the grid only after every tile exists under it.
        Program.Set(controller, ("_kingdom", kingdom), ("_grid", grid),
            ("_cloudController", Program.Child<CloudController>(root, ("_cloudPrefabs", new List<GameObject> { cloud }))),
            ("_questController", quests), ("_player", player), ("_camera", camera),
            ("_townPrefab", Town()), ("_warpTilePrefab", WarpTile()), ("_canvasCamera", camera.GetComponent<Camera>()));

        addToScene?.Invoke(root);
        root.SetActive(true);
    }

    public static IEnumerable<CubeIndex> Indices()
    {
        for (int x = -4; x <= 4; x++)
        {
            // For each x, y is clamped so that |y| and |x + y| stay within 4; at x = 4 it runs
            // from -4 to 0, five tiles.
            for (int y = Mathf.Max(-4, -x - 4); y <= Mathf.Min(4, -x + 4); y++)
            {
                // z = -x - y keeps x + y + z = 0, as cube coordinates require.
                yield return new CubeIndex(x, y, -x - y);
            }
        }
    }

    private static void Tile(GameObject grid, CubeIndex index)
    {
        // Adding 8 keeps the left side of % positive for every x from -4 up, so the difficulty
        // cycles 1, 2, 0 as x runs -4, -3, -2.
        MapTile tile = Program.Child<MapTile>(grid, ("index", index), ("_startRevealed", Distance(index) <= 2),
            ("_questDifficulty", (QuestDifficulty)((index.x + 8) % 3)));
        tile.name = "Tile" + index;
        // x is shifted by half of z and rows are 0.866 apart, so every neighbour sits one unit
        // away: a step of x -1, z +1 moves by (-0.5, 0.866).
        tile.transform.position = new Vector3(index.x + index.z * 0.5f, index.z * 0.866f, 0f);
        // Integer division by 2 turns x into the town id: 0 at the center and 1 for Town1 at x =
        // 2.
        if (index.Equals(new CubeIndex(0, 0, 0)) || index.Equals(Town1))
        {
            Program.Set(tile, ("_state", TileState.Town), ("_townId", index.x / 2));
        }
        else if (index.Equals(Warp))
        {
            // The warp leads to town 0 of DinosaurKingdom.
            Program.Set(tile, ("_state", TileState.WarpTile), ("_warpKingdom", Kingdom.DinosaurKingdom), ("_warpTown", 0));
        }
        else if (index.Equals(Story))
        {
            Program.Set(tile, ("_state", TileState.StoryQuest), ("_storyQuestIndex", 0), ("_storyQuest", Resources.Load<StoryQuest>("StoryQuests/Story00")));
        }
        else if (index.Equals(Rock))
        {
            Program.Set(tile, ("_state", TileState.NotWalkable));
        }
    }

    private static GameObject Quest(string name)
    {
        // The prefab name adds Quest to the difficulty, e.g. EasyQuest.
        GameObject quest = EngineHost.Prefab(name + "Quest");
        return World.Add<QuestItem>(quest, ("_questButton", quest.AddComponent<InteractiveMapElement>()),
            ("_questAnimator", quest.AddComponent<Animator>())).gameObject;
    }

    private static MapTown Town()
    {
        GameObject town = EngineHost.Prefab("Town");
        GameObject canvas = World.Part(town, "Canvas");
        canvas.AddComponent<Canvas>();
        // The town has five background sprite names and five empty banner slots.
        return World.Add<MapTown>(town, ("_canvas", canvas), ("_townName", Program.Child<TextLocalizer>(canvas)), ("_background", Program.Child<Image>(canvas)),
            ("_banner", Program.Child<SVGImporter.SVGImage>(canvas)), ("_animator", town.AddComponent<Animator>()),
            ("_buttons", World.Part(canvas, "Buttons", false)),
            ("_townbackgroundSprites", Enumerable.Range(0, 5).Select(i => "Towns/Background" + i).ToArray()),
            ("_bannerAssets", new SVGImporter.SVGAsset[5]));
    }

    private static WarpTile WarpTile()
    {
        GameObject warp = EngineHost.Prefab("Warp");
        Program.Child<SVGImporter.SVGRenderer>(warp);
        warp.AddComponent<InteractiveMapElement>();
        return World.Add<WarpTile>(warp);
    }
}
