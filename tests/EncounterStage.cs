/*
 * Builds the Encounter scene and the enemy prefabs in code for the battle tests, wiring each
 * component's private fields through Program.Set, Program.Child and World.Add. Prepare has to run
 * first: it registers one prefab per enemy name and a scene factory. Start then loads that scene
 * through the game's scene loader. Fill runs on every load and builds the whole hierarchy under a
 * root that stays inactive until everything is wired. Tap and Linear are small helpers for tests
 * that poke enemies or need a straight animation curve.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Signals;
using RSG;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// What the Encounter scene and the enemy prefabs hold (their files are not written): the battle with its
/// two heroes, nine spawn slots, bars, loot and game-over screen. The enemies' stats come from
/// src/Resources/Enemies.
/// </summary>
public static class EncounterStage
{
    /// <summary>
    /// Each name is both the prefab key under Enemies/ and the name of the text asset its stats are
    /// read from, so a name without that asset fails in EnemyPrefab.
    /// </summary>
    public static readonly string[] Enemies = { "Trollblin", "Batwing", "Slimeball", "Bonehead", "Nohyas" };

    /// <summary>
    /// Registers the enemy prefabs and the Encounter scene, with the battle at four times the speed; addToScene puts
    /// more in the scene (under its root, before it wakes).
    /// </summary>
    public static void Prepare(System.Action<GameObject> addToScene = null)
    {
        foreach (string name in Enemies)
        {
            // Assigning by key means a repeated Prepare replaces the earlier prefabs instead of
            // adding new ones.
            Resources.Prefabs["Enemies/" + name] = EnemyPrefab(name);
        }
        // The scene is a factory, so each load builds a fresh hierarchy and calls addToScene
        // again.
        EngineHost.Scenes["Encounter"] = () => Fill(addToScene);
        // The active hero carries over between battles; each test's battle starts without one.
        CombatManager.ActiveHeroIndex = -1;
        Time.timeScale = 4f;
    }

    /// <summary>Loads the Encounter scene and runs frames until the first wave is engaged.</summary>
    public static CombatManager Start()
    {
        SyradexSword.SceneLoader.Instance.LoadScene("Encounter", false, false);
        World.WaitForScene("Encounter");
        CombatManager combat = Object.FindObjectOfType<CombatManager>();
        // Fails the test with this message if the first wave is not engaged within RunUntil's
        // limit of 10.
        Xunit.Assert.True(EngineHost.RunUntil(() => combat.IsEngaged, 10f), "the first wave did not start");
        return combat;
    }

    /// <summary>A tap on the enemy, as the player's finger gives it.</summary>
    public static void Tap(Component target)
    {
        // Only a pointer-down is sent, with no position and no pointer-up, unlike
        // KingdomStage.Tap.
        ExecuteEvents.Execute(target.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
    }

    public static AnimationCurve Linear()
    {
        // Both keys have slope 1 in and out, so the curve is the straight line y = x from 0 to 1;
        // at 0.25 it gives 0.25.
        return new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f));
    }

    private static GameObject EnemyPrefab(string name)
    {
        Enemy enemy = World.Add<Enemy>(EngineHost.Prefab(name));
        // The stats JSON is laid over the Enemy first, and the scene references are set after it
        // so no field in that JSON can replace them.
        JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>("Enemies/" + name).text, enemy);
        Program.Set(enemy, ("_animator", enemy.gameObject.AddComponent<Animator>()),
            ("_centerPoint", World.Part(enemy.gameObject, "Center").transform),
            ("_floaterPoint", World.Part(enemy.gameObject, "Floater").transform),
            ("_indicator", World.Part(enemy.gameObject, "Indicator", false)),
            ("_tauntBalloonPoint", World.Part(enemy.gameObject, "Taunt").transform));
        return enemy.gameObject;
    }

    private static void Fill(System.Action<GameObject> addToScene)
    {
        GameObject root = new GameObject("Encounter");
        // The root stays inactive while it is built, so no component wakes with unset fields; it
        // is switched on only at the end.
        root.SetActive(false);

        Program.Child<ObjectPool>(root, ("_prefabs", new[] { "HealingParticlesPassive", "FingerTap04", "SwordChangeEffect", "SplintGemPickup" }
            .Select(name => EngineHost.Prefab(name)).ToList()));
        GameObject camera = World.Part(root, "Main Camera");
        // The MainCamera tag is what lets Camera.main find this camera.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        Screenshake shake = World.Add<Screenshake>(camera);

        CombatManager combat = root.AddComponent<CombatManager>();
        EncounterManager encounter = root.AddComponent<EncounterManager>();
        // Eleven duff indicators, and nine health bars, as many as the spawn points handed to the
        // combat manager below.
        DuffIndicator[] duffs = Enumerable.Range(0, 11).Select(_ => Duff(root)).ToArray();
        HealthBar[] bars = Enumerable.Range(0, 9).Select(_ => Bar(root)).ToArray();
        ItemBar itemBar = Program.Child<ItemBar>(root, ("_bar", World.Part(root, "Items", false)), ("_button", World.Part(root, "ItemButton")));
        EncounterLootReward loot = Loot(root);

        // The ability sequence and the Nohyas type change both receive this same combat manager,
        // so all three share one battle.
        Program.Set(combat,
            ("_heroes", new[] { Hero(root), Hero(root) }),
            ("_enemyContainer", Program.Child<Animator>(root)),
            ("_enemySpawnpoints", Enumerable.Range(0, 9).Select(i => Spawnpoint(root, i)).ToArray()),
            ("_duffIndicators", duffs),
            ("_healthBars", bars),
            ("_abilitySequence", Program.Child<AbilitySequence>(root, ("_combatManager", combat))),
            ("_nohyasTypeChange", Program.Child<NohyasTypeChange>(root, ("_combatManager", combat))),
            ("_abilityButton", Program.Child<AbilityButton>(root, ("_fill", Program.Child<Image>(root)), ("_button", Program.Child<Button>(root)))),
            ("_itemBar", itemBar),
            ("_itemButtonAnimation", Program.Child<ItemButtonAnimation>(root, ("_animator", Program.Child<Animator>(root)))),
            ("_lootReward", loot),
            ("_screenShake", shake),
            ("_floaterContainer", World.Part(root, "Floaters").transform),
            ("_floaterPrefab", Floater()),
            ("_healingPrefab", EngineHost.Prefab("Healing").transform),
            ("_revivePrefab", EngineHost.Prefab("Revive").transform),
            ("_spawnEnemyPrefab", EngineHost.Prefab("SpawnEnemy")),
            ("_ineffectiveHitPrefab", EngineHost.Prefab("IneffectiveHit")),
            ("_effectPrefabs", Element.Types.Select(type => new ElementFingerTap { ElementType = type, Prefabs = new List<GameObject> { EngineHost.Prefab("Tap" + type) } }).ToList()));

        GameObject screen = World.Part(root, "GameOver");
        // The screen is kept inactive while its GameOverScreen is added, wired and injected.
        screen.SetActive(false);
        screen.AddComponent<CanvasGroup>();
        GameOverScreen gameOver = World.Add<GameOverScreen>(screen,
            ("_screen", World.Part(screen, "Screen")),
            ("_continueButton", Program.Child<Button>(screen).gameObject),
            ("_watchAdButton", Program.Child<Button>(screen).gameObject),
            ("_closeButton", Program.Child<Button>(screen).gameObject),
            ("_combatManager", combat),
            ("_encounterManager", encounter),
            ("_initialMusic", Program.Child<MusicOnStart>(root)));
        // The game-over screen gets its injected dependencies from World.Container before anything
        // can wake it.
        World.Container.Inject(gameOver);
        // Re-enabled here, it still waits for the root to be switched on, so it wakes together
        // with the rest of the scene.
        screen.SetActive(true);

        // The same loot reward and item bar are shared with the combat manager, so both managers
        // drive one set of UI.
        Program.Set(encounter,
            ("_defaultFormations", new[] { "Formations/TrollblinPair", "Formations/MixedTrio", "Formations/Horde" }.Select(Resources.Load<Formation>).ToArray()),
            ("_waveCounter", Program.Child<WaveCounter>(root, ("_text", Program.Child<TextMeshProUGUI>(root)))),
            ("_lootReward", loot),
            ("_bottomBarAnimator", Program.Child<Animator>(root)),
            ("_topBarAnimator", Program.Child<Animator>(root)),
            ("_expBar", Program.Child<ExperienceBar>(root, ("_container", World.Part(root, "Exp", false)), ("_fill", Program.Child<Image>(root)),
                ("_level", Program.Child<TextMeshProUGUI>(root)), ("_rewardBanner", World.Part(root, "LevelUp", false)))),
            ("_buttonContainer", Program.Child<Animator>(root)),
            ("_gameOverScreen", gameOver),
            ("_itemBar", itemBar),
            ("_pauseButton", World.Part(root, "Pause")));

        // Called after every part is wired, so callers can reach any of them before the scene
        // wakes.
        addToScene?.Invoke(root);
        root.SetActive(true);
    }

    private static EncounterHero Hero(GameObject root)
    {
        GameObject go = World.Part(root, "Hero");
        // Each call builds a separate hero with its own sword, rings, animators and health bar;
        // the combat manager receives two of them.
        return World.Add<EncounterHero>(go,
            ("_encounterSword", Program.Child<EncounterSword>(go, ("_activeAbility", World.Asset<ActiveAbility>()))),
            ("_elementRing", World.Part(go, "Ring")),
            ("_subRing", Program.Child<SVGImporter.SVGRenderer>(go)),
            ("_elementIcon", Program.Child<SVGImporter.SVGRenderer>(go)),
            ("_activeAnimator", Program.Child<Animator>(go)),
            ("_animator", go.AddComponent<Animator>()),
            ("_healthBar", Bar(go)),
            ("_swordSwapButton", Program.Child<Animator>(go).gameObject),
            ("_hitParticlePoint", World.Part(go, "Hit").transform),
            ("_heroHit", Silent()),
            ("_healingSFX", Silent()),
            ("_centerPoint", World.Part(go, "Center").transform),
            ("_floaterPoint", World.Part(go, "Floater").transform),
            ("_indicator", World.Part(go, "Indicator", false)));
    }

    private static SoundGroup Silent()
    {
        // A sound group with an empty clip list, so the heroes' and the loot's sounds have nothing
        // to play.
        return World.Asset<SoundGroup>(("_clips", new AudioClip[0]));
    }

    private static GameObject Floater()
    {
        GameObject floater = EngineHost.Prefab("Floater");
        World.Add<DamageFloater>(floater, ("_text", Program.Child<TextMeshProUGUI>(floater)));
        return floater;
    }

    private static Transform Spawnpoint(GameObject root, int slot)
    {
        Transform point = World.Part(root, "Spawn" + slot).transform;
        // Slot i sits at x = i, so the nine slots run from x = 0 to x = 8 in order.
        point.position = new Vector3(slot, 0f, 0f);
        return point;
    }

    private static DuffIndicator Duff(GameObject root)
    {
        GameObject go = World.Part(root, "Duff");
        // The radial fill is an Image on the duff's own object, while the icon goes on a child.
        return World.Add<DuffIndicator>(go, ("_container", World.Part(go, "Container")), ("_radial", go.AddComponent<Image>()),
            ("_icon", Program.Child<SVGImporter.SVGImage>(go)));
    }

    private static HealthBar Bar(GameObject parent)
    {
        GameObject go = World.Part(parent, "HealthBar");
        return World.Add<HealthBar>(go, ("_container", World.Part(go, "Container")), ("_fill", Program.Child<Image>(go)));
    }

    private static EncounterLootReward Loot(GameObject root)
    {
        GameObject gem = EngineHost.Prefab("Gem");
        gem.AddComponent<SVGImporter.SVGRenderer>();
        gem.AddComponent<Animator>();
        gem.AddComponent<Collider2D>();
        // The horizontal and vertical paths are straight lines, the explosion curve stays at 0
        // from start to end, and the duration is 0.3.
        EncounterLoot lootPrefab = World.Add<EncounterLoot>(gem, ("_horizontalCurve", Linear()), ("_verticalCurve", Linear()), ("_explosionCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 0f))),
            ("_duration", 0.3f), ("_lootPickup", Silent()),
            ("_lootDrop", Silent()));
        GameObject buttons = World.Part(root, "LootButtons");
        // The continue and upgrade buttons live under one LootButtons object, which is also passed
        // as _buttons.
        return Program.Child<EncounterLootReward>(root, ("_lootPrefab", lootPrefab), ("_dropPoint", World.Part(root, "Drop").transform),
            ("_endPoint", World.Part(root, "Counter").transform), ("_buttons", buttons),
            ("_continueButton", Program.Child<Button>(buttons)), ("_upgradeButton", Program.Child<Button>(buttons)),
            ("_counter", Program.Child<TextMeshProUGUI>(root)));
    }

}
