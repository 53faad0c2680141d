/*
 * Drives the three tutorials through their steps: the battle (TutorialEncounter), the kingdom map
 * (KingdomTutorial) and the player menu (TutorialPlayerMenu). Each region builds by hand the scene
 * parts that the tutorial's fields point at. It starts the player at a given TutorialIndex and
 * then plays through with taps, presses and drags, checking the tutorial's private _sequence step
 * and the overlay's _index, both read by name through World.Get. Waiting helpers run frames for a
 * bounded number of seconds and fail with the value they saw instead. The tests show at which
 * indices each tutorial runs and which step moves the index on.
 */
using System.Linq;
using SyradexSword;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using static World;

public class TutorialTests
{
    /// <summary>
    /// Tiles are in cube coordinates whose three parts sum to 0, for example 1 + 0 − 1. These are
    /// the tile the party first walks to, the tutorial quest's tile and the easy quest's tile.
    /// </summary>
    private static readonly CubeIndex FirstTile = new CubeIndex(1, 0, -1);
    private static readonly CubeIndex QuestTile = new CubeIndex(2, 0, -2);
    private static readonly CubeIndex EasyTile = new CubeIndex(-1, 1, 0);

    #region Scene parts

    /// <summary>
    /// Adds a RectTransform to a new part under the parent, which can start inactive.
    /// </summary>
    private static RectTransform Rect(GameObject parent, string name, bool active = true)
    {
        return World.Add<RectTransform>(World.Part(parent, name, active));
    }

    /// <summary>
    /// An overlay of count states: the first and the last plain; each other one darkens the screen around a
    /// point of its own, points the finger there and, given a tag, puts up the balloon with it.
    /// </summary>
    private static TutorialUIOverlay Overlay(GameObject root, int count, Camera camera, string tag)
    {
        // The balloon starts inactive and has a face for each hero plus a text field; BalloonText
        // reads that text field.
        GameObject go = World.Part(root, "Overlay");
        GameObject balloon = World.Part(go, "Balloon", false);
        World.Add<TutorialTextBalloon>(balloon, ("_faceProhyas", World.Part(balloon, "Prohyas")), ("_faceVambre", World.Part(balloon, "Vambre")),
            ("_textfield", Program.Child<TextMeshProUGUI>(balloon)));
        // Every state gets its own circle point, placed at x equal to the state's index, so that
        // consecutive states point at different places.
        TutorialOverlayState[] states = Enumerable.Range(0, count).Select(i =>
        {
            // With count = 27, states 0 and 26 are plain, with no point, no finger and no balloon.
            bool plain = i == 0 || i == count - 1;
            TutorialUIPoint point = Program.Child<TutorialUIPoint>(go, ("_shape", TutorialOverlayShape.CIRCLE), ("_scale", new Vector2(200f, 200f)));
            point.transform.position = new Vector3(i, 0f, 0f);
            // All non-plain states share one balloon object. With a null tag the balloon is null
            // everywhere, as for the kingdom and menu overlays, so Balloon() only finds it on the
            // battle overlay.
            return new TutorialOverlayState
            {
                TutorialUIPoints = plain ? new TutorialUIPoint[0] : new[] { point },
                FingerGuideLocation = plain ? null : point.transform,
                Balloon = new TutorialOverlayBalloonData { GameObject = plain || tag == null ? null : balloon, LocalizationTag = tag, Character = BalloonCharacter.Prohyas }
            };
        }).ToArray();
        // The canvas sits in front of the camera, and the tutorial's points are laid out on it.
        RectTransform canvas = Rect(go, "Canvas");
        canvas.position = new Vector3(0f, 0f, 5f);
        // The background, both masks and the finger all start inactive, so the tests can see the
        // overlay switch them on.
        return World.Add<TutorialUIOverlay>(go, ("_tutorialOverlayStates", states), ("_background", World.Part(go, "Background", false)),
            ("_mask1", Mask(go)), ("_mask2", Mask(go)), ("_finger", Rect(go, "Finger", false)), ("_canvas", canvas), ("_mainCamera", camera),
            ("_localizedAudio", World.Asset<LocalizedAudio>(("_bundle", "voices"))), ("_tweenSpeed", 10f), ("_tweenIn", EncounterStage.Linear()), ("_tweenOut", EncounterStage.Linear()),
            ("_fingerGuideTime", 0.3f));
    }

    /// <summary>
    /// Each mask is an inactive part carrying an SVGAnimator.
    /// </summary>
    private static RectTransform Mask(GameObject parent)
    {
        RectTransform mask = Rect(parent, "Mask", false);
        mask.gameObject.AddComponent<SVGImporter.SVGAnimator>();
        return mask;
    }

    private static TutorialUIOverlay TheOverlay()
    {
        return Object.FindObjectOfType<TutorialUIOverlay>();
    }

    /// <summary>
    /// The overlay's current state is its private _index.
    /// </summary>
    private static int OverlayState()
    {
        return (int)World.Get(TheOverlay(), "_index");
    }

    /// <summary>
    /// The named field can hold either a GameObject or a component; either way the GameObject comes
    /// back.
    /// </summary>
    private static GameObject OverlayPart(string field)
    {
        object part = World.Get(TheOverlay(), field);
        return part as GameObject ?? ((Component)part).gameObject;
    }

    /// <summary>The balloon that the overlay's states share.</summary>
    private static GameObject Balloon()
    {
        // State 0 is always plain, so state 1 is the first that can hold the balloon.
        return TheOverlay().GetState(1).Balloon.GameObject;
    }

    /// <summary>What the balloon says; null while it is hidden.</summary>
    private static string BalloonText()
    {
        return Balloon().activeSelf ? Balloon().GetComponentInChildren<TMP_Text>().text : null;
    }

    private static void WaitForBalloon(string text)
    {
        // The failure message reports the last balloon text, which is null if the balloon was
        // hidden.
        Assert.True(EngineHost.RunUntil(() => BalloonText() == text, 5f), "the balloon said " + BalloonText());
    }

    private static void WaitForOverlay(int state)
    {
        // Allows up to 10 seconds, since some state changes wait on tweens and walks.
        Assert.True(EngineHost.RunUntil(() => OverlayState() == state, 10f), "the overlay stayed at " + OverlayState() + ", not " + state);
    }

    /// <summary>A finger held on the screen until the step moves on, as a tap to continue.</summary>
    private static void TapToContinue(System.Func<bool> movedOn)
    {
        // The button stays down across frames until the step moves on, and only then is released;
        // the extra frame lets the release register before the next action.
        Input.SimulateKeyDown(KeyCode.Mouse0);
        Assert.True(EngineHost.RunUntil(movedOn, 5f), "the tap did not continue");
        Input.SimulateKeyUp(KeyCode.Mouse0);
        EngineHost.Frame();
    }

    #endregion

    #region Encounter

    /// <summary>What the Encounter scene adds for the tutorial: the hero, sword, ability and item buttons wired as the scene wires them, the taunts, the overlay and the tutorial.</summary>
    private static void AddEncounterTutorial(GameObject root)
    {
        // Reads the parts that EncounterStage built from the root. The root's first camera,
        // including inactive ones, serves both the taunts and the overlay.
        CombatManager combat = root.GetComponent<CombatManager>();
        EncounterManager encounter = root.GetComponent<EncounterManager>();
        Camera camera = root.GetComponentsInChildren<Camera>(true)[0];
        ClickElement[] heroClicks = new ClickElement[2];
        Button[] swordButtons = new Button[2];
        for (int i = 0; i < 2; i++)
        {
            // The loop index is copied into a local because a C# for variable is shared by every
            // iteration; without the copy, both lambdas would see 2.
            int index = i;
            heroClicks[i] = World.Add<ClickElement>(combat.Heroes[i].gameObject);
            heroClicks[i].OnClick.AddListener(() => combat.ActivateHero(index));
            swordButtons[i] = World.Add<Button>((GameObject)World.Get(combat.Heroes[i], "_swordSwapButton"));
            swordButtons[i].onClick.AddListener(() => combat.SwapSwords(index));
        }
        Button ability = World.Add<Button>(((Component)World.Get(combat, "_abilityButton")).gameObject);
        ability.onClick.AddListener(combat.PrimeAbility);
        ItemBar itemBar = (ItemBar)World.Get(combat, "_itemBar");
        GameObject itemGo = (GameObject)World.Get(itemBar, "_button");
        Button item = World.Add<Button>(itemGo);
        // The item button's animation starts disabled; the revive test expects the tutorial to
        // switch it on.
        World.Add<ItemButtonAnimation>(itemGo, ("_animator", itemGo.AddComponent<Animator>())).enabled = false;
        item.onClick.AddListener(combat.PrimeItemUse);
        // Both the item button and this close button in the bar call PrimeItemUse, so the close
        // button is what ends the item steps.
        Button close = Program.Child<Button>((GameObject)World.Get(itemBar, "_bar"));
        close.onClick.AddListener(combat.PrimeItemUse);

        RectTransform tauntBalloon = Rect(root, "TauntBalloon");
        tauntBalloon.gameObject.AddComponent<Animator>();
        EnemyTaunt taunt = Program.Child<EnemyTaunt>(root, ("_camera", camera), ("_canvas", Rect(root, "TauntCanvas")), ("_balloon", tauntBalloon),
            ("_textfield", Program.Child<TextMeshProUGUI>(tauntBalloon.gameObject)), ("_localizedAudio", World.Asset<LocalizedAudio>(("_bundle", "voices"))));
        // Four reminder points; the second-fight test expects the fourth one to be the finger's
        // target in state 21.
        TutorialUIPoint[] reminders = Enumerable.Range(0, 4).Select(i => Program.Child<TutorialUIPoint>(root, ("_scale", new Vector2(300f, 300f)))).ToArray();
        HealthCarousel carousel = Program.Child<HealthCarousel>(root, ("_content", World.Part(root, "Items").transform),
            ("_carouselItemPrefab", World.Add<CarouselHealthItem>(EngineHost.Prefab("HealthItem")).gameObject), ("_combatManager", combat));

        // The battle tutorial gets the 27-state overlay, with its balloon and the
        // [tutorial_encounter_0] tag.
        Program.Child<TutorialEncounter>(root, ("_storyQuest", Resources.Load<StoryQuest>("StoryQuests/Tutorial")), ("_encounterManager", encounter),
            ("_combatManager", combat), ("_heroes", combat.Heroes), ("_reminderUIPoints", reminders), ("_itemBar", itemBar),
            ("_bottomBar", World.Get(encounter, "_bottomBarAnimator")), ("_topBar", World.Get(encounter, "_topBarAnimator")), ("_itemButton", item),
            ("_abilityButton", ability), ("_prohyasSwapSwordButton", swordButtons[0]), ("_vambreSwapSwordButton", swordButtons[1]),
            ("_healthCarousel", carousel), ("_closeHealthCarouselButtons", new[] { close }), ("_prohyasClickElement", heroClicks[0]),
            ("_vambreClickElement", heroClicks[1]), ("_overlay", Overlay(root, 27, camera, "[tutorial_encounter_0]")), ("_enemyTaunt", taunt),
            ("_waveCounter", ((Component)World.Get(encounter, "_waveCounter")).gameObject),
            ("_prohyasDeathVoiceName", "prohyas_death"), ("_vambreDeathVoiceName", "vambre_death"));
    }

    /// <summary>A player at that tutorial step going into a battle of trollblins, the first hero leading.</summary>
    private static CombatManager BeginEncounter(int tutorialIndex, System.Action setup = null)
    {
        // Sets up a player at the given step: English text, an optional setup, enemy level 20 and
        // the first hero active, with a battle built around AddEncounterTutorial.
        World.Start();
        English();
        // Setup runs before the index is set, so changes such as a new sword are in place before
        // the encounter builds.
        setup?.Invoke();
        Player.Instance.TutorialIndex = tutorialIndex;
        Player.Instance.Difficulty.EnemyLevel = 20;
        EncounterStage.Prepare(AddEncounterTutorial);
        CombatManager.ActiveHeroIndex = 0;
        // StoryQuest is cleared, so only the tutorial can set it: the first test finds "Tutorial"
        // with one enemy at index 0, and the others find null at later indices.
        EncounterManager.StoryQuest = null;
        EncounterManager.EncounterInfo = World.Asset<EncounterInfo>(("_formations", new[] { Resources.Load<Formation>("Formations/TrollblinPair") }));
        return EncounterStage.Start();
    }

    private static string[] Taunts(string kind)
    {
        // The four localized lines of one kind; a taunt must match one of them.
        return Enumerable.Range(0, 4).Select(i => Localizer.Localize("[tutorial_encounter_trollblin_" + kind + "_" + i + "]")).ToArray();
    }

    private static string Step()
    {
        // Steps are compared by their ToString names, so a renamed step breaks the string asserts.
        return World.Get(Object.FindObjectOfType<TutorialEncounter>(), "_sequence").ToString();
    }

    /// <summary>Runs frames until the tutorial (the battle's, unless another's step is given) is at the step.</summary>
    private static void WaitForStep(string step, System.Func<string> current = null)
    {
        // Without a given source, the battle tutorial's step is watched.
        current = current ?? Step;
        Assert.True(EngineHost.RunUntil(() => current() == step, 10f), "the tutorial stayed at " + current() + ", not " + step);
    }

    /// <summary>Taps the enemy, as the player does, until it has taken that many hits (or died, with times 0).</summary>
    private static void Hit(Enemy enemy, int times = 0)
    {
        // Counts OnGetHit calls. A tap is sent only while the goal isn't met, so no tap lands
        // after it. With times = 0 the goal is the enemy's death.
        int hits = 0;
        UnityAction<EncounterPawn> count = pawn => hits++;
        enemy.OnGetHit.AddListener(count);
        Assert.True(EngineHost.RunUntil(() =>
        {
            bool done = times == 0 ? !enemy.IsAlive : hits >= times;
            if (!done)
            {
                EncounterStage.Tap(enemy);
            }
            return done;
        }, 10f), "the taps did not hit");
        // The counter is removed afterwards, so a later Hit on the same enemy starts from zero.
        enemy.OnGetHit.RemoveListener(count);
    }

    private static T EncounterPart<T>(string field) where T : class
    {
        // The cast uses as, so a field of another type comes back null rather than throwing.
        return World.Get(Object.FindObjectOfType<TutorialEncounter>(), field) as T;
    }

    [Fact]
    public void TheTutorialQuestTeachesTheBattleStepByStepOnTheCombatEvents()
    {
        // Index 0 starts the tutorial quest itself, which sets StoryQuest and puts a single enemy
        // in place.
        CombatManager combat = BeginEncounter(0);
        Assert.Equal("Tutorial", EncounterManager.StoryQuest.name);
        // The first hero carries swords 0 and 1 and leads the battle.
        Assert.Equal(new[] { 0, 1 }, Player.Instance.Party.Heroes[0].SwordIndices);
        Assert.Same(combat.Heroes[0], combat.ActiveHero);
        Enemy slime = combat.AliveEnemies.Single();

        // The guide comes up once the enemy is there; the finger shows after a while without a tap.
        WaitForOverlay(1);
        WaitForBalloon("Tap the enemy to strike it!");
        Assert.True(OverlayPart("_background").activeSelf);
        Assert.True(EngineHost.RunUntil(() => OverlayPart("_finger").activeSelf, 5f), "the finger did not show");
        // The enemy growls, and once that balloon is done, scorns a weak hit.
        EnemyTaunt taunt = Object.FindObjectOfType<EnemyTaunt>();
        TMP_Text tauntText = (TMP_Text)World.Get(taunt, "_textfield");
        Animator tauntBalloon = ((Component)World.Get(taunt, "_balloon")).GetComponent<Animator>();
        // The taunt first shows an idle line. Its Show flag is cleared by hand so the next Show is
        // a new taunt, not the old one.
        Assert.True(EngineHost.RunUntil(() => tauntBalloon.GetBool("Show"), 5f));
        Assert.Contains(tauntText.text, Taunts("idle"));
        tauntBalloon.SetBool("Show", false);
        // Two hits move the overlay to state 2 and bring the taunt about weak hits.
        Hit(slime, 2);
        Assert.Equal(2, OverlayState());
        Assert.True(EngineHost.RunUntil(() => tauntBalloon.GetBool("Show"), 5f));
        Assert.Contains(tauntText.text, Taunts("ineffective"));

        // Five more hits reach the first sword-swap step, hide the taunt and log the analytics
        // event.
        Hit(slime, 5);
        Assert.Equal("Prohyas_Sword_Swap_A", Step());
        Assert.False(tauntBalloon.GetBool("Show"));
        Assert.Contains("Log: [ANALYTICS] Tutorial-TappedEnemy", Debug.Lines);
        TapToContinue(() => Step() == "Prohyas_Sword_Swap_B");
        // The other hero's swap button is ignored at this step; only the first hero's moves it on.
        Program.Press(EncounterPart<Button>("_vambreSwapSwordButton"));
        Assert.Equal("Prohyas_Sword_Swap_B", Step());
        Program.Press(EncounterPart<Button>("_prohyasSwapSwordButton"));
        Assert.Equal("Prohyas_Sword_Effective", Step());
        // The slime's death moves the overlay to state 6.
        Hit(slime);
        Assert.Equal(6, OverlayState());

        // The next wave is Vambre's: a tap on her, then one of the bats down, and the ability charges.
        WaitForStep("Vambre_Character_Swap");
        Program.Press(combat.Heroes[1]);
        Assert.Equal("Vambre_First_Attacks", Step());
        Hit(combat.AliveEnemies[0]);
        WaitForStep("Tutorial_Show_AbilityButton");
        // When the first bat falls, the charge is expected to sit 8 below the threshold, and one
        // hit on the remaining bat then makes it ready.
        Assert.Equal(Player.Instance.AbilityChargeThreshold - 8f, Player.Instance.AbilityCharge);
        TapToContinue(() => Step() == "Tutorial_Charging_Ability");
        Enemy bat = combat.AliveEnemies.Single();
        Hit(bat, 1);
        Assert.Equal("Tutorial_Ability_Ready", Step());
        WaitForOverlay(11);
        WaitForBalloon("My ability is charged! Tap the button to use it.");
        Assert.True(Balloon().transform.Find("Vambre").gameObject.activeSelf);
        // Taking the ability back steps back; the ability then finishes the wave.
        Program.Press(EncounterPart<Button>("_abilityButton"));
        Assert.Equal("Tutorial_Ability_Primed", Step());
        Program.Press(EncounterPart<Button>("_abilityButton"));
        Assert.Equal("Tutorial_Ability_Ready", Step());
        WaitForOverlay(11);
        // The third press primes the ability again, which moves the overlay to state 12. A hit
        // then uses the ability.
        Program.Press(EncounterPart<Button>("_abilityButton"));
        WaitForOverlay(12);
        Hit(bat, 1);
        Assert.Equal("Tutorial_Using_Ability", Step());

        // The last wave strikes back: swap to the resting hero, heal with an item and finish the fight.
        WaitForStep("Enemies_Can_Start_Attacking");
        // The wave counter is hidden once the enemies can attack.
        Assert.False(EncounterPart<GameObject>("_waveCounter").activeSelf);
        // Two enemies strike at once: the hurt hint still comes before the swap.
        combat.Attack(combat.AliveEnemies[0], Element.Type.None, 1f, combat.ActiveHero);
        combat.Attack(combat.AliveEnemies[0], Element.Type.None, 1f, combat.ActiveHero);
        WaitForStep("Hero_Hurt");
        // RunUntil with a predicate that is never true is a plain half-second wait; its false
        // result is ignored.
        EngineHost.RunUntil(() => false, 0.5f);
        Assert.Equal("Hero_Hurt", Step());
        Assert.False(combat.IsEngaged);
        WaitForOverlay(13);
        WaitForBalloon("Ouch! Now they fight back.");
        TapToContinue(() => Step() == "Hero_Swap");
        Program.Press(combat.Heroes[0]);
        Assert.Equal("Hero_ShowIdleHeal", Step());
        // Swapping heroes sets the enemy's cooldown to about 5 seconds, compared to one decimal
        // place.
        Assert.Equal(5f, combat.AliveEnemies[0].Cooldown, 1);
        WaitForStep("Tutorial_Open_ItemBar");
        Button item = EncounterPart<Button>("_itemButton");
        Assert.True(item.gameObject.activeSelf);
        WaitForOverlay(16);
        Program.Press(item);
        Assert.Equal("Tutorial_Heal_Hero", Step());
        Button close = EncounterPart<Button[]>("_closeHealthCarouselButtons")[0];
        // Closing the bar before healing keeps the step; only the heal moves it on.
        Program.Press(close);
        Assert.Equal("Tutorial_Heal_Hero", Step());
        combat.Heal(0);
        Assert.Equal("Tutorial_Close_ItemBar", Step());
        Program.Press(close);
        Assert.Equal("Tutorial_Finish_The_Fight", Step());
        Hit(combat.AliveEnemies.Single());
        WaitForStep("Tutorial_Pick_Up_Gemms");
        WaitForOverlay(20);
        // The battle tutorial ends without changing TutorialIndex, which stays 0.
        Assert.Equal(0, Player.Instance.TutorialIndex);
        NoExceptions();
    }

    [Fact]
    public void TheFirstFightPointsToTheRightSwordAfterTenWeakHitsAndThatSwordLeadsOnToStepFour()
    {
        // After the menu tutorial the second hero carries the accordion too.
        CombatManager combat = BeginEncounter(3, () =>
        {
            SwordCollection.Instance.AddSwordToInventory("accordion");
            Player.Instance.Party.Heroes[1] = new Hero(100f, 2, 3);
        });
        // Time.timeScale is global and another test sets it to 4, so it is put back to 1 here.
        Time.timeScale = 1f;
        Assert.Null(EncounterManager.StoryQuest);
        Enemy[] trollblins = combat.AliveEnemies.ToArray();

        // Ten weak hits in all, 5 on the first trollblin and 4 on the second, leave the overlay at
        // 0.
        Hit(trollblins[0], 5);
        Hit(trollblins[1], 4);
        Assert.Equal(0, OverlayState());
        // The tenth hit brings the sword reminder, state 21, and pauses combat.
        Hit(trollblins[1], 1);

        // The trollblin's element is the accordion's, the second hero's second sword.
        Assert.Equal(21, OverlayState());
        Assert.False(combat.IsEngaged);
        Assert.Equal(new Vector2(450f, 120f), ((RectTransform)World.Get(TheOverlay(), "_mask2")).sizeDelta);
        TutorialOverlayState reminder = TheOverlay().GetState(21);
        Assert.Same(EncounterPart<TutorialUIPoint[]>("_reminderUIPoints")[3].transform, reminder.FingerGuideLocation);
        Assert.True(EngineHost.RunUntil(() => OverlayPart("_finger").activeSelf, 5f), "the finger did not show");
        // The first hero's swap button does not count at index 3; only the second hero's, whose
        // second sword is the accordion, moves on.
        Program.Press(EncounterPart<Button>("_prohyasSwapSwordButton"));
        Assert.Equal(3, Player.Instance.TutorialIndex);
        // That swap moves TutorialIndex to 4 and goes on to the hero-death step with combat
        // running again.
        Program.Press(EncounterPart<Button>("_vambreSwapSwordButton"));

        Assert.Equal(4, Player.Instance.TutorialIndex);
        Assert.Equal("Tutorial_Hero_Death", Step());
        Assert.True(combat.IsEngaged);
        WaitForOverlay(22);
        NoExceptions();
    }

    [Fact]
    public void AFallenHeroIsRevivedWithAnItemAndTheTutorialEndsAtStepFive()
    {
        CombatManager combat = BeginEncounter(4);
        Assert.Equal("Tutorial_Hero_Death", Step());

        // One attack of 100000 is enough to kill the first hero outright.
        combat.Attack(combat.AliveEnemies[0], Element.Type.None, 100000f, combat.Heroes[0]);

        // The survivor says so, and the item button calls.
        WaitForOverlay(23);
        WaitForBalloon("Prohyas has fallen! Use a Phoenix Feather on him.");
        // The voice for state 23 is the surviving hero's, vambre_death.
        Assert.Equal("vambre_death", TheOverlay().GetState(23).VoiceClipName);
        Assert.False(combat.IsEngaged);
        Button item = EncounterPart<Button>("_itemButton");
        // The item button's animation is now on, calling for the revive.
        Assert.True(item.GetComponent<ItemButtonAnimation>().enabled);
        Program.Press(item);
        Assert.Equal("Tutorial_Revive_Hero", Step());
        combat.Revive(0);
        Assert.Equal("Tutorial_Close_ItemBar2", Step());
        // Closing the bar after the revive moves TutorialIndex to 5 and the overlay to its last,
        // plain, state 26.
        Program.Press(EncounterPart<Button[]>("_closeHealthCarouselButtons")[0]);

        Assert.Equal(5, Player.Instance.TutorialIndex);
        WaitForOverlay(26);
        Assert.True(combat.IsEngaged);
        NoExceptions();
    }

    [Fact]
    public void PastTheTutorialTheBattleHasNoTutorial()
    {
        BeginEncounter(5);

        // At index 5 there is no tutorial object and no story quest.
        Assert.Null(Object.FindObjectOfType<TutorialEncounter>());
        Assert.Null(EncounterManager.StoryQuest);
        // The first hero's maximum hit points must not be 1200, and no encounter-start analytics
        // line is logged.
        Assert.NotEqual(1200f, Player.Instance.Party.Heroes[0].HitPoints.Maximum);
        Assert.DoesNotContain(Debug.Lines, line => line.Contains("Tutorial-EncounterStarted"));
        NoExceptions();
    }

    [Fact]
    public void TheBattleCanvasShowsOneBalloonAtATimeAndOneTapOnItsSourceGoesOnOnce()
    {
        World.Start();
        GameObject root = new GameObject("TutorialCanvas");
        RectTransform[] balloons = Enumerable.Range(0, 4).Select(i =>
        {
            RectTransform balloon = Rect(root, "Balloon");
            Program.Child<Text>(balloon.gameObject);
            return balloon;
        }).ToArray();
        Button block = Program.Child<Button>(root);
        TutorialEncounterCanvas canvas = Program.Child<TutorialEncounterCanvas>(root, ("_prohyasBalloonActive", balloons[0]),
            ("_prohyasBalloonInActive", balloons[1]), ("_vambreBalloonActive", balloons[2]), ("_vambreBalloonInActive", balloons[3]),
            ("_block", block.gameObject), ("_showCurve", EncounterStage.Linear()), ("_hideCurve", EncounterStage.Linear()));
        int next = 0;
        canvas.OnNext.AddListener(() => next++);

        // A balloon replaced before its tap, on the full-screen block both times.
        canvas.ShowProhyasText(true, "first", true);
        canvas.ShowVambreText(true, "second", true);
        Assert.True(block.gameObject.activeSelf);
        // With linear show curves, 1.1 seconds lets the balloon finish appearing before the tap.
        EngineHost.RunUntil(() => false, 1.1f);
        // One press on the full-screen block fires OnNext once, not once for each balloon shown.
        Program.Press(block);
        Assert.Equal(1, next);

        // Replaced by one on another button, only that button goes on.
        Button[] buttons = { Program.Child<Button>(root), Program.Child<Button>(root) };
        // The fourth balloon moves the tap target from the first button to the second, so the
        // first button's press does nothing.
        canvas.ShowProhyasText(true, "third", buttons[0]);
        canvas.ShowProhyasText(true, "fourth", buttons[1]);
        EngineHost.RunUntil(() => false, 1.1f);
        Program.Press(buttons[0]);
        Assert.Equal(1, next);
        Program.Press(buttons[1]);
        Assert.Equal(2, next);
    }

    #endregion

    #region Kingdom

    /// <summary>An object of the map on the tile that a tap clicks, with its show animation.</summary>
    private static GameObject MapElement(GameObject root, string name, MapTile tile)
    {
        // The animator lets the element play its show animation when the tutorial reveals it.
        GameObject go = World.Part(root, name);
        go.transform.position = tile.transform.position;
        go.AddComponent<InteractiveMapElement>();
        go.AddComponent<Animator>();
        return go;
    }

    /// <summary>
    /// What the tutorial kingdom adds to the first kingdom's map: the tutorial's quest and easy quest, the town's
    /// button and canvas, the menu button, the tutorial's dialogues and overlay, the figure's walk animation and
    /// the camera's panning.
    /// </summary>
    private static void AddKingdomTutorial(GameObject root)
    {
        KingdomController controller = root.GetComponent<KingdomController>();
        Grid grid = controller.KingdomGrid;
        MapPlayer player = root.GetComponentsInChildren<MapPlayer>(true)[0];
        // The figure gets a single walk Animator, whose Move flag the walk test reads.
        Program.Set(player, ("_moveAnimators", new[] { Program.Child<Animator>(player.gameObject) }));
        KingdomCamera camera = root.GetComponentsInChildren<KingdomCamera>(true)[0];
        // CameraPanning is added so the tutorial can switch it off and on.
        camera.gameObject.AddComponent<CameraPanning>();
        RectTransform menuButton = Rect(root, "MenuButton");
        menuButton.gameObject.AddComponent<Button>();
        // The kingdom overlay has 9 states and no balloon. State 5 cancels camera movement, which
        // the town test sees as panning switched off.
        TutorialUIOverlay overlay = Overlay(root, 9, camera.GetComponent<Camera>(), null);
        // Only state 5 sets CancelCameraMovement.
        overlay.GetState(5).CancelCameraMovement = true;
        DialogueTutorialController dialogue = Program.Child<DialogueTutorialController>(root,
            ("_dialoguePanel", root.GetComponentsInChildren<DialogueController>(true)[0]),
            ("_dialogue", Resources.Load<Dialogue>("Dialogues/Tutorial")), ("_resolutionDialogue", Resources.Load<Dialogue>("Dialogues/TutorialResolution")));

        // The spawn tile, the town button and the town tile all sit on the origin tile (0, 0, 0).
        // The easy quest leads to the Rhyboflaven encounter info.
        Program.Child<KingdomTutorial>(root, ("_quest", MapElement(root, "TutorialQuest", grid.TileAt(QuestTile))), ("_camera", camera), ("_player", player),
            ("_spawnTile", grid.TileAt(new CubeIndex(0, 0, 0))), ("_firstTile", grid.TileAt(FirstTile)), ("_questTile", grid.TileAt(QuestTile)),
            ("_dialogueController", dialogue), ("_walkCurve", new AnimationCurve(new Keyframe(0f, 0.1f), new Keyframe(1f, 0.1f))), ("_overlay", overlay),
            ("_playerMenuButton", menuButton), ("_questController", root.GetComponentsInChildren<QuestController>(true)[0]),
            ("_town", MapElement(root, "TownButton", grid.TileAt(new CubeIndex(0, 0, 0))).GetComponent<InteractiveMapElement>()),
            ("_townCanvas", World.Part(root, "TownCanvas")), ("_townTile", grid.TileAt(new CubeIndex(0, 0, 0))), ("_kingdomController", controller),
            ("_questIndicator", World.Part(root, "QuestIndicator")), ("_easyQuest", MapElement(root, "EasyQuest", grid.TileAt(EasyTile))),
            ("_easyTile", grid.TileAt(EasyTile)), ("_encounterInfo", Resources.Load<EncounterInfo>("EncounterInfos/Rhyboflaven")),
            ("_randomController", root.GetComponentsInChildren<DialogueRandomController>(true)[0]));
    }

    /// <summary>A player at that tutorial step coming into the tutorial kingdom, its first frame run; battles load an empty scene.</summary>
    private static KingdomTutorial BeginKingdom(int tutorialIndex)
    {
        World.Start();
        English();
        Player.Instance.TutorialIndex = tutorialIndex;
        KingdomStage.Prepare(AddKingdomTutorial);
        // The Encounter scene is replaced by a bare object, so a battle started from the map loads
        // nothing of the real battle.
        EngineHost.Scenes["Encounter"] = () => new GameObject("Battle");
        // From here the last kingdom is expected to be the tutorial kingdom, and one frame lets
        // the tutorial start.
        WorldLoader.Instance.LoadLastKingdom();
        World.WaitForScene(WorldLoader.TutorialKingdomScene);
        EngineHost.Frame();
        return Object.FindObjectOfType<KingdomTutorial>();
    }

    private static T KingdomPart<T>(string field) where T : class
    {
        return World.Get(Object.FindObjectOfType<KingdomTutorial>(), field) as T;
    }

    [Fact]
    public void FirstThePartyWalksOutTalksAtTheQuestAndGoesIntoTheTutorialBattle()
    {
        BeginKingdom(0);
        MapPlayer player = KingdomPart<MapPlayer>("_player");
        GameObject quest = KingdomPart<GameObject>("_quest");
        Assert.True(quest.activeSelf);
        Assert.Equal(0, OverlayState());

        WaitForOverlay(1);
        // By state 1 the party has walked to the first tile, and the camera moves at speed 1.75.
        Assert.Equal(KingdomPart<MapTile>("_firstTile").transform.position, player.transform.position);
        Assert.Equal(1.75f, (float)World.Get(Object.FindObjectOfType<KingdomCamera>(), "_moveSpeed"));
        Animator walk = ((Animator[])World.Get(player, "_moveAnimators"))[0];
        Assert.False(walk.GetBool("Move"));
        // A tap on the quest moves the overlay to state 2 and starts the walk animation; the talk
        // begins while the party walks.
        KingdomStage.Tap(quest.GetComponent<InteractiveMapElement>());
        Assert.Equal(2, OverlayState());
        Assert.True(walk.GetBool("Move"));
        GameObject panel = (GameObject)World.Get(Object.FindObjectOfType<DialogueController>(), "_panel");
        Assert.True(EngineHost.RunUntil(() => panel.activeSelf, 10f), "the talk did not begin");
        Assert.True(EngineHost.RunUntil(() => player.CurrentTile == KingdomPart<MapTile>("_questTile"), 10f), "the party did not reach the quest");
        Assert.False(walk.GetBool("Move"));
        DialogueTutorialController dialogue = Object.FindObjectOfType<DialogueTutorialController>();
        // The first two Continue calls keep the panel open; the third ends the talk and loads the
        // battle.
        dialogue.Continue();
        dialogue.Continue();
        Assert.True(panel.activeSelf);
        dialogue.Continue();

        World.WaitForScene("Encounter");
        // The map leaves TutorialIndex at 0, so the battle runs its own tutorial.
        Assert.Equal(0, Player.Instance.TutorialIndex);
        NoExceptions();
    }

    [Fact]
    public void BackFromTheBattleThePartyHasItsFirstSwordOnceWithItsTrophyNoticeAndTheMenuButton()
    {
        BeginKingdom(1);
        // At index 1 the party comes back holding the accordion, and the collector trophy's notice
        // is up and can be tapped.
        int swords = SwordCollection.Instance.GetAllSwords().Length;
        Assert.True(SwordCollection.Instance.ContainsSword("accordion"));
        TrophyNotification notice = Object.FindObjectOfType<TrophyNotification>();
        // The notice panel must be shown in the hierarchy, not merely flagged active.
        Assert.True(((GameObject)World.Get(notice, "_panel")).activeInHierarchy);
        Assert.Equal("Collector: own 4 swords", ((TMP_Text)World.Get(notice, "_title")).text);
        Assert.True(((Button)World.Get(notice, "_button")).interactable);
        Assert.Equal(KingdomPart<MapTile>("_questTile").transform.position, Object.FindObjectOfType<MapPlayer>().transform.position);
        WaitForOverlay(3);
        Program.Press(KingdomPart<RectTransform>("_playerMenuButton").GetComponent<Button>());
        Assert.Equal(4, OverlayState());

        // Coming back at this step again adds no second sword nor a level.
        BeginKingdom(1);
        Assert.Equal(swords, SwordCollection.Instance.GetAllSwords().Length);
        // A second arrival at index 1 gives nothing more: the sword count is unchanged, and the
        // accordion stays at level 0.
        Assert.Equal(0, SwordCollection.Instance.GetSwordByTag("accordion").Level);
        NoExceptions();
    }

    [Fact]
    public void AfterTheMenuThePartyHealsInTownTakesAnEasyQuestAndTheTutorialMovesToStepThree()
    {
        BeginKingdom(2);
        Hero hero = Player.Instance.Party.Heroes[0];
        // The hero starts at 1 hit point, so the town heal shows up as a return to the maximum.
        hero.HitPoints.Current = 1f;
        DialogueTutorialController dialogue = Object.FindObjectOfType<DialogueTutorialController>();
        System.Collections.Generic.List<int> lines = new System.Collections.Generic.List<int>();
        dialogue.OnDialogueUpdate.AddListener(lines.Add);
        for (int i = 0; i < 4; i++)
        {
            dialogue.Continue();
        }
        Assert.Equal(new[] { 1, 2, 3, 4 }, lines);
        Assert.False(KingdomPart<RectTransform>("_playerMenuButton").gameObject.activeSelf);
        // The fifth Continue ends the dialogue, shows the menu button locked and selects an easy
        // quest.
        dialogue.Continue();

        // The menu button shows, locked; the camera waits on the town, which the overlay points out.
        Assert.False(KingdomPart<RectTransform>("_playerMenuButton").GetComponent<Button>().interactable);
        Assert.Equal(QuestDifficulty.Easy, Object.FindObjectOfType<QuestController>().SelectedInfo.Difficulty);
        WaitForOverlay(5);
        CameraPanning panning = Object.FindObjectOfType<CameraPanning>();
        // Panning is off during state 5, and the tap on the town switches it back on.
        Assert.False(panning.enabled);
        KingdomStage.Tap(KingdomPart<InteractiveMapElement>("_town"));
        Assert.True(panning.enabled);
        Assert.True(EngineHost.RunUntil(() => KingdomPart<GameObject>("_townCanvas").activeSelf, 10f), "the party did not reach the town");
        // Reaching the town heals the hero to full and hides the figure's graphic.
        Assert.Equal(hero.HitPoints.Maximum, hero.HitPoints.Current);
        Assert.False(((GameObject)World.Get(Object.FindObjectOfType<MapPlayer>(), "_graphic")).activeSelf);
        GameObject easy = KingdomPart<GameObject>("_easyQuest");
        Assert.True(EngineHost.RunUntil(() => easy.activeSelf, 10f), "the easy quest did not show");
        Assert.Equal(7, OverlayState());

        // Tapping the easy quest moves TutorialIndex to 3 and the overlay to its last state, 8.
        KingdomStage.Tap(easy.GetComponent<InteractiveMapElement>());
        Assert.Equal(3, Player.Instance.TutorialIndex);
        Assert.Equal(8, OverlayState());
        // An object named "Buttons" appearing is taken as the sign that the quest's talk has
        // begun.
        Assert.True(EngineHost.RunUntil(() => GameObject.Find("Buttons") != null, 10f), "the quest's talk did not begin");
        // Ending that talk loads the battle with Easy difficulty and the Rhyboflaven encounter
        // info.
        Object.FindObjectOfType<DialogueRandomController>().Continue();

        World.WaitForScene("Encounter");
        Assert.Equal(QuestDifficulty.Easy, EncounterManager.QuestDifficulty);
        Assert.Equal("Rhyboflaven", EncounterManager.EncounterInfo.name);
        NoExceptions();
    }

    #endregion

    #region Player menu

    /// <summary>What the player menu adds for the tutorial: the back and hero-swap buttons wired as the menu wires them, an info button, the overlay and the tutorial on the first hero's panel.</summary>
    private static void AddMenuTutorial(GameObject root, PlayerMenuTests.Menu menu)
    {
        // The row's content lies under the carousel, as in the menu scene.
        menu.Carousel.Container.SetParent(menu.Carousel.transform);
        // The back button closes the character menu, and the swap button calls OnPlayerSwap.
        Button back = Program.Child<Button>(root);
        back.onClick.AddListener(menu.Bar.CloseCharacterMenu);
        Button swap = Program.Child<Button>(root);
        swap.onClick.AddListener(menu.Controller.OnPlayerSwap);
        // The menu tutorial gets both upgrade buttons, both slots' drag and drop parts, the
        // carousel and an 8-state overlay without a balloon. The carousel info button and the
        // second upgrade field are bare objects.
        Program.Child<TutorialPlayerMenu>(root, ("_backButton", back), ("_swapClick", swap), ("_primaryUpgradeButton", menu.Upgrades[0]),
            ("_secondaryUpgradeButton", menu.Upgrades[1]), ("_primaryDragItem", menu.Slots[0].GetComponent<CarouselItemDrag>()),
            ("_secondaryDragItem", menu.Slots[1].GetComponent<CarouselItemDrag>()), ("_carouselInfoButton", new GameObject("CarouselInfo")),
            ("_dropSlots", menu.Slots.Select(slot => slot.GetComponent<CarouselSwordItemDrop>()).ToArray()), ("_carousel", menu.Carousel),
            ("_playerMenu", menu.Controller), ("_secondUpgradeField", new GameObject("SecondUpgrade")), ("_infoButtons", new[] { Program.Child<Button>(root) }),
            ("_overlay", Overlay(root, 8, menu.Controller.GetComponentInChildren<Camera>(true), null)));
    }

    private static string MenuStep()
    {
        // Reads the menu tutorial's step, which WaitForStep can watch instead of the battle's.
        return World.Get(Object.FindObjectOfType<TutorialPlayerMenu>(), "_sequence").ToString();
    }

    [Fact]
    public void TheMenuTutorialLeadsThroughEquippingUpgradingAndSwappingToTheExit()
    {
        PlayerMenuTests.Menu menu = PlayerMenuTests.OpenMenu(1, 1000f, AddMenuTutorial);
        Sword accordion = SwordCollection.Instance.GetSwordByTag("accordion");
        Button back = (Button)World.Get(Object.FindObjectOfType<TutorialPlayerMenu>(), "_backButton");

        // The second hero comes first, to take the new sword from the row onto the empty slot.
        WaitForStep("Vambre_Equip_Sword", MenuStep);
        // At index 1 the second hero is made active first, and the back button is locked.
        Assert.True(menu.Characters[1].GetBool("Active"));
        Assert.False(back.interactable);
        CarouselSword spare = menu.Carousel.Container.GetComponentInChildren<CarouselSword>();
        // A drop on the first slot is ignored; only the empty second slot takes the sword and
        // moves the step on.
        DragOnto(spare.gameObject, menu.Slots[0].gameObject);
        Assert.Equal("Vambre_Equip_Sword", MenuStep());
        DragOnto(spare.gameObject, menu.Slots[1].gameObject);
        Assert.Equal("Vambre_Upgrade_Sword", MenuStep());
        Assert.Contains(SwordCollection.Instance.IndexOfSword(accordion), Player.Instance.Party.Heroes[1].SwordIndices);
        // Once the sword is equipped, the row of spare swords empties within 2 seconds.
        Assert.True(EngineHost.RunUntil(() => menu.Carousel.Container.childCount == 0, 2f), "the row was not cleared");
        Program.Press(menu.Upgrades[1]);
        Assert.Equal(1, accordion.Level);

        // Then the first hero, whose upgrade opens the menu up for three more.
        Assert.Equal("Tutorial_Switch_Hero", MenuStep());
        // Pressing swap moves to the first hero. The first slot shows the broadsword a moment
        // later, so the test waits for it.
        Program.Press((Button)World.Get(Object.FindObjectOfType<TutorialPlayerMenu>(), "_swapClick"));
        Assert.Equal("Prohyas_Upgrade_Sword", MenuStep());
        Assert.True(EngineHost.RunUntil(() => menu.Slots[0].GetSword().Tag == "broadsword", 2f));
        // The first hero's upgrade frees the menu and unlocks the back button.
        Program.Press(menu.Upgrades[0]);
        Assert.Equal("Tutorial_Free", MenuStep());
        Assert.True(back.interactable);
        // Upgrades in the free step stay in Tutorial_Free until the first upgrade button's third
        // press, here the one on the next line but one.
        Program.Press(menu.Upgrades[0]);
        Program.Press(menu.Upgrades[1]);
        Assert.Equal("Tutorial_Free", MenuStep());
        // That third press on the first upgrade button ends the tutorial: the step becomes
        // Exit_Menu, the overlay goes to state 6, the button is locked and the broadsword is at
        // level 3.
        Program.Press(menu.Upgrades[0]);
        Assert.Equal("Exit_Menu", MenuStep());
        Assert.Equal(6, OverlayState());
        Assert.False(menu.Upgrades[0].interactable);
        Assert.Equal(3, SwordCollection.Instance.GetSwordByTag("broadsword").Level);

        // Back returns to the tutorial kingdom and moves TutorialIndex to 2.
        Program.Press(back);
        World.WaitForScene(WorldLoader.TutorialKingdomScene);
        Assert.Equal(2, Player.Instance.TutorialIndex);
        NoExceptions();
    }

    [Fact]
    public void FromStepTwoOnTheMenuHasNoTutorial()
    {
        PlayerMenuTests.Menu menu = PlayerMenuTests.OpenMenu(2, 1000f, AddMenuTutorial);

        // At index 2 there is no menu tutorial, and the second hero is not made active.
        Assert.Null(Object.FindObjectOfType<TutorialPlayerMenu>());
        Assert.False(menu.Characters[1].GetBool("Active"));
        NoExceptions();
    }

    #endregion
}
