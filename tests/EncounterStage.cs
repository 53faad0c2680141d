using System.Collections.Generic;
using System.Linq;
using Common.Download;
using Common.Signals;
using RSG;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// What the Encounter scene and the enemy prefabs hold (their files are not written): the battle with its
/// two heroes, nine spawn slots, bars, loot and game-over screen. The enemies' stats come from
/// src/Resources/Enemies.
/// </summary>
public static class EncounterStage
{
    public static readonly string[] Enemies = { "Trollblin", "Batwing", "Slimeball", "Bonehead", "Nohyas" };

    /// <summary>
    /// Registers the enemy prefabs and the Encounter scene, and readies the sound and ads the battle uses; addToScene
    /// puts more in the scene (under its root, before it wakes).
    /// </summary>
    public static void Prepare(System.Action<GameObject> addToScene = null)
    {
        foreach (string name in Enemies)
        {
            Resources.Prefabs["Enemies/" + name] = EnemyPrefab(name);
        }
        EngineHost.Scenes["Encounter"] = () => Fill(addToScene);
        // The active hero carries over between battles; each test's battle starts without one.
        CombatManager.ActiveHeroIndex = -1;
    }

    /// <summary>Loads the Encounter scene and runs frames until the first wave is engaged.</summary>
    public static CombatManager Start()
    {
        SyradexSword.SceneLoader.Instance.LoadScene("Encounter", false, false);
        World.WaitForScene("Encounter");
        CombatManager combat = Object.FindObjectOfType<CombatManager>();
        Assert(EngineHost.RunUntil(() => combat.IsEngaged, 10f), "the first wave did not start");
        return combat;
    }

    private static void Assert(bool condition, string message)
    {
        Xunit.Assert.True(condition, message);
    }

    private static GameObject EnemyPrefab(string name)
    {
        Enemy enemy = Stage.Prefab<Enemy>(name);
        JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>("Enemies/" + name).text, enemy);
        Stage.Set(enemy, ("_animator", enemy.gameObject.AddComponent<Animator>()),
            ("_centerPoint", Stage.Object(enemy.gameObject, "Center").transform),
            ("_floaterPoint", Stage.Object(enemy.gameObject, "Floater").transform),
            ("_indicator", Stage.Object(enemy.gameObject, "Indicator", false)),
            ("_tauntBalloonPoint", Stage.Object(enemy.gameObject, "Taunt").transform));
        return enemy.gameObject;
    }

    private static void Fill(System.Action<GameObject> addToScene)
    {
        GameObject root = new GameObject("Encounter");
        root.SetActive(false);

        Stage.Child<ObjectPool>(root, ("_prefabs", new[] { "HealingParticlesPassive", "FingerTap04", "SwordChangeEffect", "SplintGemPickup" }
            .Select(name => EngineHost.Prefab(name)).ToList()));
        GameObject camera = Stage.Object(root, "Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        Screenshake shake = Stage.Add<Screenshake>(camera);

        CombatManager combat = root.AddComponent<CombatManager>();
        EncounterManager encounter = root.AddComponent<EncounterManager>();
        DuffIndicator[] duffs = Enumerable.Range(0, 11).Select(_ => Duff(root)).ToArray();
        HealthBar[] bars = Enumerable.Range(0, 9).Select(_ => Bar(root)).ToArray();
        ItemBar itemBar = Stage.Child<ItemBar>(root, ("_bar", Stage.Object(root, "Items", false)), ("_button", Stage.Object(root, "ItemButton")));
        EncounterLootReward loot = Loot(root);

        Stage.Set(combat,
            ("_heroes", new[] { Hero(root), Hero(root) }),
            ("_enemyContainer", Stage.Child<Animator>(root)),
            ("_enemySpawnpoints", Enumerable.Range(0, 9).Select(i => Spawnpoint(root, i)).ToArray()),
            ("_duffIndicators", duffs),
            ("_healthBars", bars),
            ("_abilitySequence", Stage.Child<AbilitySequence>(root, ("_combatManager", combat))),
            ("_nohyasTypeChange", Stage.Child<NohyasTypeChange>(root, ("_combatManager", combat))),
            ("_abilityButton", Stage.Child<AbilityButton>(root, ("_fill", Stage.Child<Image>(root)), ("_button", Stage.Child<Button>(root)))),
            ("_itemBar", itemBar),
            ("_itemButtonAnimation", Stage.Child<ItemButtonAnimation>(root, ("_animator", Stage.Child<Animator>(root)))),
            ("_lootReward", loot),
            ("_screenShake", shake),
            ("_floaterContainer", Stage.Object(root, "Floaters").transform),
            ("_floaterPrefab", Floater()),
            ("_healingPrefab", EngineHost.Prefab("Healing").transform),
            ("_revivePrefab", EngineHost.Prefab("Revive").transform),
            ("_spawnEnemyPrefab", EngineHost.Prefab("SpawnEnemy")),
            ("_ineffectiveHitPrefab", EngineHost.Prefab("IneffectiveHit")),
            ("_effectPrefabs", Element.Types.Select(type => new ElementFingerTap { ElementType = type, Prefabs = new List<GameObject> { EngineHost.Prefab("Tap" + type) } }).ToList()));

        GameObject screen = Stage.Object(root, "GameOver");
        screen.SetActive(false);
        screen.AddComponent<CanvasGroup>();
        GameOverScreen gameOver = Stage.Add<GameOverScreen>(screen,
            ("_screen", Stage.Object(screen, "Screen")),
            ("_continueButton", Stage.Child<Button>(screen).gameObject),
            ("_watchAdButton", Stage.Child<Button>(screen).gameObject),
            ("_closeButton", Stage.Child<Button>(screen).gameObject),
            ("_combatManager", combat),
            ("_encounterManager", encounter),
            ("_initialMusic", Stage.Child<MusicOnStart>(root)));
        Object.FindObjectOfType<ProjectContext>().Container.Inject(gameOver);
        screen.SetActive(true);

        Stage.Set(encounter,
            ("_defaultFormations", new[] { "Formations/TrollblinPair", "Formations/MixedTrio", "Formations/Horde" }.Select(Resources.Load<Formation>).ToArray()),
            ("_waveCounter", Stage.Child<WaveCounter>(root, ("_text", Stage.Child<TextMeshProUGUI>(root)))),
            ("_lootReward", loot),
            ("_bottomBarAnimator", Stage.Child<Animator>(root)),
            ("_topBarAnimator", Stage.Child<Animator>(root)),
            ("_expBar", Stage.Child<ExperienceBar>(root, ("_container", Stage.Object(root, "Exp", false)), ("_fill", Stage.Child<Image>(root)),
                ("_level", Stage.Child<TextMeshProUGUI>(root)), ("_rewardBanner", Stage.Object(root, "LevelUp", false)))),
            ("_buttonContainer", Stage.Child<Animator>(root)),
            ("_gameOverScreen", gameOver),
            ("_itemBar", itemBar),
            ("_pauseButton", Stage.Object(root, "Pause")));

        addToScene?.Invoke(root);
        root.SetActive(true);
    }

    private static EncounterHero Hero(GameObject root)
    {
        GameObject go = Stage.Object(root, "Hero");
        return Stage.Add<EncounterHero>(go,
            ("_encounterSword", Stage.Child<EncounterSword>(go, ("_activeAbility", Stage.Asset<ActiveAbility>()))),
            ("_elementRing", Stage.Object(go, "Ring")),
            ("_subRing", Stage.Child<SVGImporter.SVGRenderer>(go)),
            ("_elementIcon", Stage.Child<SVGImporter.SVGRenderer>(go)),
            ("_activeAnimator", Stage.Child<Animator>(go)),
            ("_animator", go.AddComponent<Animator>()),
            ("_healthBar", Bar(go)),
            ("_swordSwapButton", Stage.Child<Animator>(go).gameObject),
            ("_hitParticlePoint", Stage.Object(go, "Hit").transform),
            ("_heroHit", Stage.Asset<SoundGroup>(("_clips", new AudioClip[0]))),
            ("_healingSFX", Stage.Asset<SoundGroup>(("_clips", new AudioClip[0]))),
            ("_centerPoint", Stage.Object(go, "Center").transform),
            ("_floaterPoint", Stage.Object(go, "Floater").transform),
            ("_indicator", Stage.Object(go, "Indicator", false)));
    }

    private static GameObject Floater()
    {
        GameObject floater = EngineHost.Prefab("Floater");
        Stage.Add<DamageFloater>(floater, ("_text", Stage.Child<TextMeshProUGUI>(floater)));
        return floater;
    }

    private static Transform Spawnpoint(GameObject root, int slot)
    {
        Transform point = Stage.Object(root, "Spawn" + slot).transform;
        point.position = new Vector3(slot, 0f, 0f);
        return point;
    }

    private static DuffIndicator Duff(GameObject root)
    {
        GameObject go = Stage.Object(root, "Duff");
        return Stage.Add<DuffIndicator>(go, ("_container", Stage.Object(go, "Container")), ("_radial", go.AddComponent<Image>()),
            ("_icon", Stage.Child<SVGImporter.SVGImage>(go)));
    }

    private static HealthBar Bar(GameObject parent)
    {
        GameObject go = Stage.Object(parent, "HealthBar");
        return Stage.Add<HealthBar>(go, ("_container", Stage.Object(go, "Container")), ("_fill", Stage.Child<Image>(go)));
    }

    private static EncounterLootReward Loot(GameObject root)
    {
        GameObject gem = EngineHost.Prefab("Gem");
        gem.AddComponent<SVGImporter.SVGRenderer>();
        gem.AddComponent<Animator>();
        gem.AddComponent<Collider2D>();
        EncounterLoot lootPrefab = Stage.Add<EncounterLoot>(gem, ("_horizontalCurve", new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f))),
            ("_verticalCurve", new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f))), ("_explosionCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 0f))),
            ("_duration", 0.3f), ("_lootPickup", Stage.Asset<SoundGroup>(("_clips", new AudioClip[0]))),
            ("_lootDrop", Stage.Asset<SoundGroup>(("_clips", new AudioClip[0]))));
        GameObject buttons = Stage.Object(root, "LootButtons");
        return Stage.Child<EncounterLootReward>(root, ("_lootPrefab", lootPrefab), ("_dropPoint", Stage.Object(root, "Drop").transform),
            ("_endPoint", Stage.Object(root, "Counter").transform), ("_buttons", buttons),
            ("_continueButton", Stage.Child<Button>(buttons)), ("_upgradeButton", Stage.Child<Button>(buttons)),
            ("_counter", Stage.Child<TextMeshProUGUI>(root)));
    }

}
