/*
 * Runs the scripted tutorial on top of an encounter as a step machine: `_sequence` holds the
 * current step, and `NextSequence` moves it forward and lets `HandleSequence` set up the overlay,
 * buttons and enemy engagement for that step. Combat, button, hero and enemy events come back into
 * the private handlers, and each handler advances the machine only when `_sequence` is at the step
 * it waits for. `Awake` chooses the entry point from the player's saved tutorial index, and
 * `Start` either runs the full scripted opening or only listens for a hero defeat or a new wave.
 * `Update` polls the taunts, the hold-to-continue steps and enemy engagement each frame.
 */
using SyradexSword;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TutorialEncounter : MonoBehaviour
{
    /// <summary>
    /// Steps are numbered in order from 1, because `NextSequence` moves to the next value with `++`
    /// and `OnAbilityUnprimed` steps back with `--`. The default value 0 means no step has run yet,
    /// so the first `NextSequence` lands on `Prohyas_Sword_Ineffective`.
    /// </summary>
    private enum TutorialIndex
    {
        Prohyas_Sword_Ineffective = 1,
        Prohyas_Sword_Swap_A = 2,
        Prohyas_Sword_Swap_B = 3,
        Prohyas_Sword_Effective = 4,
        Vambre_Character_Swap = 5,
        Vambre_First_Attacks = 6,
        Tutorial_Show_AbilityButton = 7,
        Tutorial_Charging_Ability = 8,
        Tutorial_Ability_Ready = 9,
        Tutorial_Ability_Primed = 10,
        Tutorial_Using_Ability = 11,
        Enemies_Can_Start_Attacking = 12,
        Hero_Hurt = 13,
        Hero_Swap = 14,
        Hero_ShowIdleHeal = 15,
        Tutorial_Enemy_Attacks_Again = 16,
        Tutorial_Open_ItemBar = 17,
        Tutorial_Heal_Hero = 18,
        Tutorial_Close_ItemBar = 19,
        Tutorial_Finish_The_Fight = 20,
        Tutorial_Pick_Up_Gemms = 21,
        Tutorial_First_Fight = 22,
        Tutorial_Hero_Death = 23,
        Tutorial_Revive_Hero = 24,
        Tutorial_Close_ItemBar2 = 25,
        Tutorial_Finished = 26,
    }

    [Header("Prefabs")]
    [SerializeField]
    private StoryQuest _storyQuest = null;

    [Header("References")]
    [SerializeField]
    private EncounterManager _encounterManager = null;
    [SerializeField]
    private CombatManager _combatManager = null;
    /// <summary>
    /// These are the encounter heroes whose damage events and `Health` are watched here, apart from
    /// the `_combatManager.Heroes` list used for swords and rings.
    /// </summary>
    [SerializeField]
    private EncounterHero[] _heroes;
    /// <summary>
    /// Indexed by the slot found in `SetReminderState`, from 0 to 3, so it needs at least four
    /// entries.
    /// </summary>
    [SerializeField]
    private TutorialUIPoint[] _reminderUIPoints;

    [Header("UI References")]
    [SerializeField]
    private ItemBar _itemBar = null;
    [SerializeField]
    private Animator _bottomBar = null;
    [SerializeField]
    private Animator _topBar = null;
    [SerializeField]
    private Button _itemButton = null;
    [SerializeField]
    private Button _abilityButton = null;

    [SerializeField]
    private Button _prohyasSwapSwordButton = null;
    [SerializeField]
    private Button _vambreSwapSwordButton = null;

    [SerializeField]
    private HealthCarousel _healthCarousel = null;
    [SerializeField]
    private Button[] _closeHealthCarouselButtons = null;

    [SerializeField]
    private ClickElement _prohyasClickElement = null;
    [SerializeField]
    private ClickElement _vambreClickElement = null;

    [SerializeField]
    private TutorialUIOverlay _overlay = null;
    [SerializeField]
    private EnemyTaunt _enemyTaunt = null;

    [SerializeField]
    private GameObject _waveCounter;

    [SerializeField]
    private HealthBar[] healthbars;

    [Header("VoiceOvers")]
    [SerializeField]
    private string _prohyasDeathVoiceName;
    [SerializeField]
    private string _vambreDeathVoiceName;

    /// <summary>
    /// The current tutorial step. Every event handler compares it with one step before acting.
    /// </summary>
    private TutorialIndex _sequence;
    /// <summary>
    /// Stamped by `NextSequence` and read in `Update`, so a held mouse press can't skip a
    /// hold-to-continue step in its first 0.75 seconds.
    /// </summary>
    private DateTime _sequenceActivatedTime;
    /// <summary>
    /// Counts enemy hits since the last `NextSequence`, which resets it to zero.
    /// </summary>
    private int _numEnemyHits;
    /// <summary>
    /// Counts hits where the active sword's element differs from the enemy's form. Nothing here
    /// resets it, so it keeps growing across steps.
    /// </summary>
    private int _numInEffectiveHits;
    /// <summary>
    /// Set on every enemy hit and read by `SetReminderState`, which needs it to be non-null.
    /// </summary>
    private Enemy _lastTappedEnemy;

    /// <summary>
    /// While true, `Update` hides both heroes' swords every frame until the `Prohyas_Sword_Swap_A`
    /// step reveals them.
    /// </summary>
    private bool _forceHiddenSwords;
    /// <summary>
    /// Lets `Update` advance the overlay once, shortly after combat first becomes engaged.
    /// </summary>
    private bool _showClickGuideOnWaveAppear;

    /// <summary>
    /// Seconds between repeated taunts in the first step.
    /// </summary>
    private float _tauntDisplayTime = 5f;
    /// <summary>
    /// Countdown to the next taunt. Starting at 0.8 makes the first taunt appear 0.8 seconds after
    /// enemies exist.
    /// </summary>
    private float _currentTauntDisplayTime = 0.8f;
    private TauntType _tauntType;

    /// <summary>
    /// Hashed once so the top bar's "Show" bool is set without hashing the string on each call.
    /// </summary>
    private int _showHash = Animator.StringToHash("Show");

    private void Awake()
    {
        // Saved progress chooses the entry point: values 0 to 2 run the full tutorial from the
        // start, 3 and 4 jump to the later steps, and anything higher removes this object.
        switch (SyradexSword.Player.Instance.TutorialIndex)
        {
            case 0:
            case 1:
            case 2:
                // `_sequence` stays 0 on this path, so `Start` runs the full setup and its
                // `NextSequence` moves to step 1.
                EncounterManager.StoryQuest = _storyQuest;   // tutorial quest
                CombatManager.ActiveHeroIndex = 0;
                break;
            case 3:// Tutorial Stage 3: First fight.
                // `HandleSequence` isn't called here. This step is only set up later from
                // `OnEnemyClick` or `OnHeroDefeated`.
                _sequence = TutorialIndex.Tutorial_First_Fight;
                break;
            case 4: // Tutorial Stage 4: Hero Death.
                _sequence = TutorialIndex.Tutorial_Hero_Death;
                break;
            default: // Tutorial Stage 5: Cleanup.
                // The object goes away, so none of the tutorial listeners are ever added.
                Destroy(gameObject);
                break;
        }
    }

    private void Start()
    {
        if (_sequence == TutorialIndex.Tutorial_First_Fight)
        {
            // The later entry points only subscribe to the events that drive them. `OnNewWave` is
            // needed here so enemy hits and deaths get registered.
            _combatManager.OnHeroDefeated.AddListener(OnHeroDefeated);
            _combatManager.OnNewWave.AddListener(OnNewWave);
            return;
        }
        else if (_sequence == TutorialIndex.Tutorial_Hero_Death)
        {
            _combatManager.OnHeroDefeated.AddListener(OnHeroDefeated);
            return;
        }

        // The party's first two slots are overwritten with fixed tutorial heroes before any
        // listeners or steps run.
        SyradexSword.Player.Instance.Party.Heroes[0] = new Hero(1200, new int[2] { 0 /*prohyas sword1*/, 1 /*prohyas sword 2*/});
        SyradexSword.Player.Instance.Party.Heroes[1] = new Hero(1200, new int[1] { 2 /*vambre sword*/});

        AddListeners();

        AddHealthItems();
        // `_itemButton.onClick` already has `OnItemButtonClick` from `AddListeners`, but the
        // button stays hidden and, two lines down, non-interactable until the
        // `Tutorial_Open_ItemBar` step.
        _itemBar.HideButton(true); // Hide health item button until contextual tutorial moment.
        _topBar.gameObject.SetActive(false);    // Hide the wave counter until the correct tutorial stage.
        _forceHiddenSwords = true;
        _showClickGuideOnWaveAppear = true;

        EnableAllClickables(false);
        _itemButton.interactable = false;
        // Moves from step 0 to `Prohyas_Sword_Ineffective` and runs its setup.
        NextSequence();
    }

    private void AddHealthItems()
    {
        // Gives one carried unit each of the health items at indexes 1 and 3. The carousel is
        // reloaded so it shows them.
        HealthCollection.Instance.GetItemAt(1).CarryAmount = 1;
        HealthCollection.Instance.GetItemAt(3).CarryAmount = 1;
        _healthCarousel.Reload();
    }

    /// <summary>
    /// Subscribes every handler used by the full tutorial path. The later entry points subscribe
    /// only `OnHeroDefeated` and `OnNewWave` in `Start`.
    /// </summary>
    private void AddListeners()
    {
        _combatManager.OnSwordSwap.AddListener(OnSwapSword);
        _combatManager.OnSwapHero.AddListener(OnSwapHero);
        _combatManager.OnNewWave.AddListener(OnNewWave);
        _combatManager.OnAbilityPrimed.AddListener(OnAbilityPrimed);
        _combatManager.OnAbilityUnprimed.AddListener(OnAbilityUnprimed);
        _combatManager.OnAbilityUsed.AddListener(OnAbilityUsed);
        _combatManager.OnHeroHealed.AddListener(OnHeroHealed);

        _abilityButton.GetComponent<AbilityButton>().OnAbilityReady.AddListener(OnAbilityReady);
        _itemButton.onClick.AddListener(OnItemButtonClick);

        // Any hero taking damage reaches `OnHeroHurt`, which acts only in the two steps that wait
        // for a hit.
        for (int i = 0; i < _heroes.Length; i++)
        {
            _heroes[i].OnTakeDamage.AddListener(OnHeroHurt);
        }
    }

    private void Update()
    {
        // Keep the swords hidden until the tutorial reveals them.
        if (_forceHiddenSwords)
        {
            // This runs every frame, so swords that combat code shows again are hidden on the next
            // frame.
            _combatManager.Heroes[0].ShowSword(false);
            _combatManager.Heroes[1].ShowSword(false);
        }

        // Some things suchs as the voice over should only show after the character has appeared.
        if (_showClickGuideOnWaveAppear)
        {
            if (_combatManager.IsEngaged)
            {
                _showClickGuideOnWaveAppear = false;
                // The flag is cleared first, so only one delayed overlay advance is ever queued.
                InvokeAfter (_overlay.NextState, 1.2f);
            }
        }

        // Engage or disengage enemies from attacking heroes.
        if (_sequence == TutorialIndex.Tutorial_Finish_The_Fight)
        {
            bool setEngaged = true;

            // If one hero is below half of health, we will unengage from all enemies.
            for (int i = 0; i < _heroes.Length; i++)
            {
                // This is re-checked every frame, so enemies stop attacking while any hero is
                // under 0.45 and engage again once every hero is at or above it.
                if (_heroes[i].Health < 0.45f)
                {
                    setEngaged = false;
                }
            }

            for (int i = 0; i < _combatManager.AliveEnemies.Count; i++)
            {
                _combatManager.AliveEnemies[i].IsEngaged = setEngaged;
            }
        }

        // These three steps are explanation screens that continue when the mouse button is down.
        if (_sequence == TutorialIndex.Prohyas_Sword_Swap_A ||
            _sequence == TutorialIndex.Tutorial_Show_AbilityButton ||
            _sequence == TutorialIndex.Hero_Hurt)
        {
            if (Input.GetMouseButton(0))
            {
                // A press still held from the tap that started the step counts as held, and the
                // 0.75-second gap keeps it from skipping the screen. Holding past the gap advances
                // only once, because the step then changes.
                if ((DateTime.Now - _sequenceActivatedTime).TotalSeconds > 0.75)
                {
                    NextSequence();
                }
            }
        }

        // Make sure that we making the enemy taunt continously.
        if (_sequence == TutorialIndex.Prohyas_Sword_Ineffective)
        {
            // Taunts need an enemy's balloon point, so the countdown waits until at least one
            // enemy is alive.
            if (_combatManager.AliveEnemies == null) { return; }
            if (_combatManager.AliveEnemies.Count == 0) { return; }
            _currentTauntDisplayTime -= Time.deltaTime;

            if (_currentTauntDisplayTime < 0)
            {
                // The first taunt uses whatever `_tauntType` holds. Every later one is a Growl,
                // unless a tap in `OnEnemyClick` set Ineffective with a 0.1-second countdown,
                // which shows the Ineffective taunt about a frame later and then returns to Growl
                // every 5 seconds.
                _enemyTaunt.ShowTaunt (_combatManager.AliveEnemies[0].TauntBalloonPoint.position, _tauntType);
                _currentTauntDisplayTime = _tauntDisplayTime;
                _tauntType = TauntType.Growl;
            }
        }
    }

    /// <summary>
    /// This is the only path that steps forward and stamps the time, and it resets the hit count
    /// for the new step. Handlers that set `_sequence` directly skip all three.
    /// </summary>
    public void NextSequence()
    {
        _sequence++;
        _sequenceActivatedTime = DateTime.Now;
        _numEnemyHits = 0;
        HandleSequence();
    }

    private void HandleSequence()
    {
        // Computed before the switch and used by the balloon steps to pick which character speaks.
        bool prohyasActive = _combatManager.ActiveHero == _combatManager.Heroes[0];

        switch (_sequence)
        {
            case TutorialIndex.Prohyas_Sword_Ineffective: // Tutorial Stage 1: Stage starts, user has to click enemies to see taunt.
                // Lets enemy taps register as attacks, so the hits that drive the first step can
                // happen.
                _combatManager.DisableAttacks = false;
                DataAnalytics.SendEvent ("Tutorial-EncounterStarted");
                break;

            case TutorialIndex.Prohyas_Sword_Swap_A: // Tutorial Stage 2: Explanation logic.
                _enemyTaunt.HideTaunt();
                // `EnableAllClickables(false)` also sets `DisableAttacks` true. The steps below
                // that allow attacks set `DisableAttacks` back to false after this call, so the
                // order of these lines matters.
                EnableAllClickables(false);
                _forceHiddenSwords = false;
                _combatManager.Heroes[0].ShowSword(true);
                _combatManager.Heroes[1].ShowSword(true);
                DataAnalytics.SendEvent("Tutorial-TappedEnemy");
                _overlay.NextState();
                break;
            case TutorialIndex.Prohyas_Sword_Swap_B: // Tutorial Stage 3: Swap character button logic.
                EnableAllClickables(false);
                // Only the sword-swap button is live, so the `OnSwapSword` event that ends this
                // step can only come from it.
                _prohyasSwapSwordButton.interactable = true;
                _overlay.NextState();
                break;
            case TutorialIndex.Prohyas_Sword_Effective: // Tutorial Stage 4: Clicking, start phase.
                EnableAllClickables(false);
                // Enemy taps attack again while the swap buttons and hero click elements stay off.
                // `OnNewWave` ends this step when the next wave appears.
                _combatManager.DisableAttacks = false;
                DataAnalytics.SendEvent("Tutorial-SwappedProhyasSword");
                _overlay.NextState();
                break;
            case TutorialIndex.Vambre_Character_Swap: // Tutorial Stage 5.
                EnableAllClickables(false);
                // Only Vambre's click element is enabled, and Vambre is ringed, so the hero swap
                // that `OnSwapHero` waits for is the only action left.
                _vambreClickElement.enabled = true;
                _combatManager.Heroes[1].SetRing (true);
                DataAnalytics.SendEvent("Tutorial-TappedTrollblin");
                _overlay.NextState();
                break;
            case TutorialIndex.Vambre_First_Attacks: // Tutorial Stage 6.
                EnableAllClickables(false);
                _combatManager.DisableAttacks = false;
                DataAnalytics.SendEvent("Tutorial-SwitchedToVambre");
                _overlay.NextState();
                break;
            case TutorialIndex.Tutorial_Show_AbilityButton: // Tutorial Stage 7.
                EnableAllClickables(false);
                _combatManager.DisableAttacks = true;
                _overlay.NextState();
                // Set right after `NextState`, so the finger guide is off for this state even if
                // the overlay turns it on when changing state.
                _overlay.CanShowFinger = false;
                break;
            case TutorialIndex.Tutorial_Charging_Ability: // Tutorial Stage 8.
                // Everything is enabled so the player can attack and charge the ability.
                // `OnAbilityReady` ends this step.
                EnableAllClickables(true);
                _overlay.NextState();
                break;
            case TutorialIndex.Tutorial_Ability_Ready: // Tutorial Stage 9.
                EnableAllClickables(false);
                DataAnalytics.SendEvent("Tutorial-AbilityCharged");

                if (prohyasActive)
                {
                    _overlay.SetNextStateBalloon(BalloonCharacter.Prohyas, "[tutorial_encounter_5]");
                }
                else
                {
                    _overlay.SetNextStateBalloon(BalloonCharacter.Vambre, "[tutorial_encounter_4]");
                }
                _overlay.NextState();
                break;
            case TutorialIndex.Tutorial_Ability_Primed: // Tutorial Stage 10.
                EnableAllClickables(true);
                _overlay.NextState();
                break;
            case TutorialIndex.Tutorial_Using_Ability: // Tutorial Stage 11.
                DataAnalytics.SendEvent("Tutorial-AbilityUsed");
                // No overlay change here. `OnNewWave` ends this step when the next wave appears.
                break;
            case TutorialIndex.Enemies_Can_Start_Attacking: // Tutorial Stage 12.
                _topBar.gameObject.SetActive (true);
                _topBar.SetBool (_showHash, true);
                // The top bar is shown but the wave counter inside it stays hidden.
                _waveCounter.SetActive(false);
                break;
            case TutorialIndex.Hero_Hurt: // Tutorial Stage 13.
                // Enemies stop attacking, and the player can only continue by holding the mouse
                // (see `Update`).
                Engage(false);
                EnableAllClickables(false);
                _combatManager.DisableAttacks = true;

                if (prohyasActive)
                {
                    _overlay.SetNextStateBalloon(BalloonCharacter.Prohyas, "[tutorial_encounter_7]");
                }
                else
                {
                    _overlay.SetNextStateBalloon(BalloonCharacter.Vambre, "[tutorial_encounter_6]");
                }
                
                // The overlay advances half a second later, after the balloon has been set.
                InvokeAfter(_overlay.NextState, 0.5f);
                break;
            case TutorialIndex.Hero_Swap: // Tutorial Stage 14.
                EnableAllClickables(false);
                _prohyasClickElement.enabled = true;
                _vambreClickElement.enabled = true;
                // The balloon here comes from the character who isn't active. Both click elements
                // are enabled, and `OnSwapHero` ends the step.
                if (!prohyasActive)
                {
                    _overlay.SetNextStateBalloon(BalloonCharacter.Prohyas, "[tutorial_encounter_9]");
                }
                else
                {
                    _overlay.SetNextStateBalloon (BalloonCharacter.Vambre, "[tutorial_encounter_8]");
                }
                _overlay.NextState();
                break;
            case TutorialIndex.Hero_ShowIdleHeal: // Tutorial Stage 15.
                EnableAllClickables (false);
                Engage (true);

                // Both heroes get a heal time of 1 second and the first alive enemy a 5-second
                // cooldown, so this needs at least one enemy alive. After 2 seconds the step
                // advances on its own.
                _combatManager.ActiveHero.SetCurrentHealTime(1.0f);
                _combatManager.PassiveHero.SetCurrentHealTime(1.0f);
                _combatManager.AliveEnemies[0].SetCooldown(5f);

                InvokeAfter (NextSequence, 2f);
                break;
            case TutorialIndex.Tutorial_Enemy_Attacks_Again: // Tutorial Stage 16.
                Engage (true);
                EnableAllClickables(true);
                // The shorter 0.75-second cooldown makes the first enemy attack quickly. The next
                // hero hit ends this step in `OnHeroHurt`.
                _combatManager.AliveEnemies[0].SetCooldown(0.75f);
                DataAnalytics.SendEvent("Tutorial-SwappedToIdleHeroForHealthRegen");
                _overlay.NextState();
                break;
            case TutorialIndex.Tutorial_Open_ItemBar: // Tutorial Stage 17.
                Engage(false);
                EnableAllClickables (false);
                // Reveals the item button that `Start` hid. Its click reaches `OnItemButtonClick`,
                // which ends this step.
                _itemBar.HideButton(false);
                _itemButton.interactable = true;
                _itemButton.GetComponent<ItemButtonAnimation> ().enabled = true;

                if (!prohyasActive)
                {
                    _overlay.SetNextStateBalloon (BalloonCharacter.Prohyas, "[tutorial_encounter_11]");
                }
                else
                {
                    _overlay.SetNextStateBalloon (BalloonCharacter.Vambre, "[tutorial_encounter_10]");
                }
                InvokeAfter(_overlay.NextState, 0.7f);
                break;
            case TutorialIndex.Tutorial_Heal_Hero: // Tutorial Stage 18.
                // The close buttons are disabled so the carousel stays open until a hero is
                // healed, which `OnHeroHealed` detects.
                for (int i = 0; i < _closeHealthCarouselButtons.Length; i++)
                {
                    _closeHealthCarouselButtons[i].enabled = false;
                }
                EnableAllClickables(false);
                _prohyasClickElement.enabled = true;
                _vambreClickElement.enabled = true;
                _overlay.NextState();
                break;
            case TutorialIndex.Tutorial_Close_ItemBar: // Tutorial Stage 19.
                EnableAllClickables(true);
                for (int i = 0; i < _closeHealthCarouselButtons.Length; i++)
                {
                    _closeHealthCarouselButtons[i].enabled = true;
                    // The listener is added each time this step runs. `OnCloseItemBar` removes it
                    // from every button on the first click, so one close advances only once.
                    _closeHealthCarouselButtons[i].onClick.AddListener(OnCloseItemBar);
                }
                DataAnalytics.SendEvent ("Tutorial-HealthItemUsed");
                _overlay.NextState();
                break;
            case TutorialIndex.Tutorial_Finish_The_Fight: // Tutorial Stage 20
                Engage(true);
                EnableAllClickables(true);
                _overlay.NextState();
                break;
            // Two delays run from the same moment: the overlay advances after 2 seconds and the
            // finger guide is turned off after 5. The null check covers the overlay being
            // destroyed in between.
            case TutorialIndex.Tutorial_Pick_Up_Gemms:
                InvokeAfter(_overlay.NextState, 2f);
                InvokeAfter(() => 
                {
                    if (_overlay != null)
                    {
                        _overlay.CanShowFinger = false;
                    }
                }, 5f);
                break;
            case TutorialIndex.Tutorial_First_Fight: // Stage of click encounter for tutorial.
                Engage (false);
                EnableAllClickables(false);
                // Overlay state 21 is reused for the reminder. It gets the voice bundle and the
                // reminder points before `SetState` shows it, and `SetReminderState` needs
                // `_lastTappedEnemy` to be set.
                TutorialOverlayState overlayState = _overlay.GetState(21);
                overlayState.VoiceBundle = "misc";
                SetReminderState(overlayState);
                _overlay.SetState(21);
                break;
            case TutorialIndex.Tutorial_Hero_Death:
                Engage (false);
                EnableAllClickables (false);
                // The overlay setup waits 0.1 seconds before `SetHeroDeathOverlay` runs, so it
                // reads `IsAlive` after that delay.
                InvokeAfter (SetHeroDeathOverlay, 0.1f);
                break;
            case TutorialIndex.Tutorial_Revive_Hero:
                for (int i = 0; i < _closeHealthCarouselButtons.Length; i++)
                {
                    _closeHealthCarouselButtons[i].enabled = false;
                }
                EnableAllClickables(false);
                _prohyasClickElement.enabled = true;
                _vambreClickElement.enabled = true;
                _overlay.NextState();
                // Hero revivals are only listened for from this step on, and `OnHeroRevived` ends
                // it.
                _combatManager.OnHeroRevived.AddListener (OnHeroRevived);
                break;
            case TutorialIndex.Tutorial_Close_ItemBar2:
                EnableAllClickables(true);
                for (int i = 0; i < _closeHealthCarouselButtons.Length; i++)
                {
                    _closeHealthCarouselButtons[i].enabled = true;
                    _closeHealthCarouselButtons[i].onClick.AddListener(OnCloseItemBar);
                }
                _overlay.NextState();
                break;
            case TutorialIndex.Tutorial_Finished:
                // Saves progress to the player, which `Awake` reads to choose the entry point.
                SyradexSword.Player.Instance.TutorialIndex = (int)TutorialProgression.Fight2Done;
                _overlay.NextState();
                break;
        }
    }

    private void ShowFingerGuide()
    {
        _overlay.CanShowFinger = true;
    }

    /// <summary>
    /// Sets up the death overlay: it reveals the item button, adds `OnItemButtonClick` to it (the
    /// later entry points never call `AddListeners`), and fills in the death state's balloon and
    /// voice for whichever hero survived. The click then moves the step on to
    /// `Tutorial_Revive_Hero`.
    /// </summary>
    private void SetHeroDeathOverlay()
    {
        _itemBar.HideButton (false);
        _itemButton.interactable = true;
        _itemButton.GetComponent<ItemButtonAnimation>().enabled = true;
        _itemButton.onClick.AddListener(OnItemButtonClick);
        TutorialOverlayState overlayState = _overlay.GetState((int)TutorialIndex.Tutorial_Hero_Death);

        if (_combatManager.Heroes[0].IsAlive) // Prohyas alive, Vambre dies
        {
            overlayState.Balloon.Character = BalloonCharacter.Prohyas;
            overlayState.Balloon.LocalizationTag = "[tutorial_encounter_13]";
            overlayState.VoiceClipName = _prohyasDeathVoiceName;
        }
        else
        {
            overlayState.Balloon.Character = BalloonCharacter.Vambre;
            overlayState.Balloon.LocalizationTag = "[tutorial_encounter_12]";
            overlayState.VoiceClipName = _vambreDeathVoiceName;
        }

        _overlay.SetState ((int)TutorialIndex.Tutorial_Hero_Death); 
    }

    /// <summary>
    /// Points the reminder at the hero and sword whose element matches the last tapped enemy. It
    /// scans four slots in order: Prohyas primary is 0, Prohyas secondary is 1, Vambre primary is 2
    /// and Vambre secondary is 3, so the slot is hero times 2 plus sword. If no sword matches,
    /// position stays 0. For example, a match on Vambre's primary sword stops at h=1, s=0, giving
    /// slot 2.
    /// </summary>
    private void SetReminderState(TutorialOverlayState state)
    {
        TutorialUIPoint UIPoint = null;

        Element.Type element = _lastTappedEnemy.CurrentForm.ElementType;
        int slot = 0;
        int position = 0;

        int h, s;
        for (h = 0; h < 2; h++)
        {
            for (s = 0; s < 2; s++)
            {
                Hero hero = _combatManager.Heroes[h].Hero;
                SyradexSword.Sword sword = hero.GetSword(s == 0 ? hero.PrimarySword : hero.SecondarySword);
                if (sword.ElementType == element)
                {
                    position = slot;
                    break;
                }
                slot++;
            }

            // The inner loop ended early on a match, so the outer one stops too.
            if (s < 2)
            {
                break;
            }
        }

        UIPoint = _reminderUIPoints[position];

        // Only the control for the matching slot is enabled, and it is wired to
        // `OnCorrectTypeSelected`. For slots 0 and 2 that is a hero click element; for slots 1 and
        // 3 it is a sword-swap button.
        switch (position)
        {
            case 0: // Prohyas Active
                _prohyasClickElement.enabled = true;
                _prohyasClickElement.OnClick.AddListener(OnCorrectTypeSelected);
                break;
            case 1: // Prohyas Passive
                _prohyasSwapSwordButton.interactable = true;
                _prohyasSwapSwordButton.enabled = true;
                _prohyasSwapSwordButton.onClick.AddListener(OnCorrectTypeSelected);
                break;
            case 2: // Vambre Active
                _vambreClickElement.enabled = true;
                _vambreClickElement.OnClick.AddListener(OnCorrectTypeSelected);
                break;
            case 3: // Vambre Passive
                _vambreSwapSwordButton.interactable = true;
                _vambreSwapSwordButton.enabled = true;
                _vambreSwapSwordButton.onClick.AddListener(OnCorrectTypeSelected);
                break;
        }

        // Each call adds a new `TutorialUIPoint` component to the tapped enemy and passes it the
        // circle shape and size, so the overlay can highlight the enemy as well as the control.
        TutorialUIPoint tappedEnemyPoint = _lastTappedEnemy.gameObject.AddComponent<TutorialUIPoint>();
        tappedEnemyPoint.Set(TutorialOverlayShape.CIRCLE, new Vector2(450f, 120));
        
        state.TutorialUIPoints = new TutorialUIPoint[] {UIPoint, tappedEnemyPoint};
        state.FingerGuideLocation = UIPoint.transform;
    }

    private void OnCorrectTypeSelected()
    {
        // Acts only during the first-fight reminder. Later clicks on the same control do nothing
        // here.
        if (_sequence == TutorialIndex.Tutorial_First_Fight)
        {
            Engage(true);
            EnableAllClickables(true);
            // Sets the step directly without `HandleSequence`, so the death overlay waits for
            // `OnHeroDefeated`. The saved value 4 makes `Awake` start at `Tutorial_Hero_Death` on
            // a later load.
            SyradexSword.Player.Instance.TutorialIndex = 4;    // Sets hero dead state for next tutorial step.
            _sequence = TutorialIndex.Tutorial_Hero_Death;
            _overlay.NextState();
        }
    }

    /// <summary>
    /// Handles an enemy getting hit and drives the steps that count taps.
    /// </summary>
    private void OnEnemyClick(EncounterPawn pawn)
    {
        _numEnemyHits++;

        Enemy enemy = pawn as Enemy;
        if (enemy != null)
        {
            _lastTappedEnemy = enemy;
            Element.Type swordElementType = _combatManager.ActiveHero.Sword.Sword.ElementType;
            Element.Type enemyElementType = enemy.CurrentForm.ElementType;
            // For example, a sword of one element hitting an enemy form of a different element
            // adds one ineffective hit, while a matching element doesn't.
            if (swordElementType != enemyElementType)
            {
                _numInEffectiveHits++;
            }
        }

        if (_sequence == TutorialIndex.Prohyas_Sword_Ineffective)
        {
            _tauntType = TauntType.Ineffective;
            _currentTauntDisplayTime = 0.1f;

            // The second tap advances only the overlay, and the seventh ends the step, so taps 3
            // to 6 only refresh the taunt.
            if (_numEnemyHits == 2) 
            {
                _overlay.NextState();    
            }

            if (_numEnemyHits == 7)
            {
                NextSequence();
            }
        }
        else if (_sequence == TutorialIndex.Prohyas_Sword_Effective) // Hit until dead.
        {
            if (_numEnemyHits == 2) 
            {
                _overlay.NextState();    
            }
            // Every tap in this step shows a Hurt taunt on the first alive enemy.
            _enemyTaunt.ShowTaunt (_combatManager.AliveEnemies[0].TauntBalloonPoint.position, TauntType.Hurt);
        }
        else if (_sequence == TutorialIndex.Tutorial_First_Fight)
        {
            // The check is for equality, so the reminder is set up once, on the tenth ineffective
            // hit, not again on later ones.
            if (_numInEffectiveHits == 10)
            {
                HandleSequence();
            }
        }
    }

    private void OnSwapSword (int index)
    {
        // Only the swap made during this step counts. Other sword swaps are ignored.
        if (_sequence == TutorialIndex.Prohyas_Sword_Swap_B)
        {
            NextSequence();
        }
    }

    private void OnSwapHero(int index)
    {
        // `NextSequence` changes `_sequence` before the second check, so one swap advances at most
        // one step here (step 5 becomes 6, not 14).
        if (_sequence == TutorialIndex.Vambre_Character_Swap)
        {
            NextSequence();
            _overlay.CanShowFinger = false;
        }
        if (_sequence == TutorialIndex.Hero_Swap)
        {
            NextSequence();
            _overlay.CanShowFinger = false;
        }
    }

    private void OnNewWave()
    {
        RegisterEnemies();

        // Steps 4 and 11 both wait for a new wave. Enemies are registered first in either case, so
        // hits and deaths from the new wave are always counted.
        if (_sequence == TutorialIndex.Prohyas_Sword_Effective)
        {
            NextSequence();
        }
        if (_sequence == TutorialIndex.Tutorial_Using_Ability)
        {
            NextSequence();
        }
    }

    private void OnAbilityPrimed()
    {
        if (_sequence == TutorialIndex.Tutorial_Ability_Ready)
        {
            NextSequence();
        }
    }

    private void OnAbilityUnprimed()
    {
        if (_sequence == TutorialIndex.Tutorial_Ability_Primed)
        {
            // Steps back to `Tutorial_Ability_Ready` without calling `HandleSequence`. Attacks are
            // turned off, and priming again advances through `OnAbilityPrimed`.
            _sequence--;
            EnableAllClickables(false);
            _combatManager.DisableAttacks = true;
            _overlay.PreviousState();
        }
    }

    private void OnAbilityUsed()
    {
        // Only using the ability from the primed step advances.
        if (_sequence == TutorialIndex.Tutorial_Ability_Primed)
        {
            NextSequence();
        }
    }

    private void OnHeroHealed(int index)
    {
        if (_sequence == TutorialIndex.Tutorial_Heal_Hero)
        {
            NextSequence();
        }
    }

    private void OnHeroRevived(int index)
    {
        if (_sequence == TutorialIndex.Tutorial_Revive_Hero)
        {
            NextSequence();
        }
    }

    private void OnItemButtonClick()
    {
        // Either check can pass: `Tutorial_Open_ItemBar` goes to `Tutorial_Heal_Hero`, and
        // `Tutorial_Hero_Death` goes to `Tutorial_Revive_Hero`. One click can't pass both, because
        // the first result isn't step 23.
        if (_sequence == TutorialIndex.Tutorial_Open_ItemBar)
        {
            NextSequence();
        }
        if (_sequence == TutorialIndex.Tutorial_Hero_Death)
        {
            NextSequence();
        }
    }

    private void OnAbilityReady()
    {
        if (_sequence == TutorialIndex.Tutorial_Charging_Ability)
        {
            NextSequence();
        }
    }

    private void OnHeroHurt()
    {
        // The first hit after enemies start attacking moves to `Hero_Hurt` after half a second.
        if (_sequence == TutorialIndex.Enemies_Can_Start_Attacking)
        {
            // Another hit within the half second queues another call; only the first moves on.
            NextSequenceAfter(TutorialIndex.Enemies_Can_Start_Attacking, 0.5f);
        }

        if (_sequence == TutorialIndex.Tutorial_Enemy_Attacks_Again)
        {
            // After the idle-heal step, the next hero hit moves straight on to opening the item
            // bar.
            NextSequence();
        }
    }

    private void OnCloseItemBar()
    {
        // Removes this handler from every close button so only one close click advances. The
        // revive path adds it again.
        for (int i = 0; i < _closeHealthCarouselButtons.Length; i++)
        {
            _closeHealthCarouselButtons[i].onClick.RemoveListener(OnCloseItemBar);
        }
        NextSequence();
    }

    private void OnEnemyDeath(EncounterPawn pawn)
    {
        // Every enemy death hides the finger guide, whatever the step.
        _overlay.CanShowFinger = false;

        if (_sequence == TutorialIndex.Vambre_First_Attacks)
        {
            // Sets the charge 8 below the threshold, so a little more charging in
            // `Tutorial_Charging_Ability` triggers `OnAbilityReady`.
            SyradexSword.Player.Instance.AbilityCharge = SyradexSword.Player.Instance.AbilityChargeThreshold - 8.0f;
            // Another death within the second queues another call; only the first moves on.
            NextSequenceAfter(TutorialIndex.Vambre_First_Attacks, 1f);
        }

        // In the open fight, the first enemy death leads to picking up gems.
        if (_sequence == TutorialIndex.Tutorial_Finish_The_Fight)
        {
            NextSequence();
        }
    }

    private void OnHeroDefeated(int index)
    {
        // In the first fight, a hero defeat skips the reminder and goes straight to the death
        // overlay.
        if (_sequence == TutorialIndex.Tutorial_First_Fight)
        {
            // First fight.
            _sequence = TutorialIndex.Tutorial_Hero_Death;
            HandleSequence();
        }
        else if (_sequence == TutorialIndex.Tutorial_Hero_Death)
        {
            HandleSequence();
        }
        else
        {
            Debug.Log("Should never happen. Check when the hero dies and when the tutorial index is set to 3 or 4.");
        }
    }

    // Private methods.
    private void EnableAllClickables (bool value)
    {
        // Turns the swap buttons and hero click elements on or off together and sets enemy-tap
        // attacks to match, since `DisableAttacks` is always set to the opposite value.
        _prohyasSwapSwordButton.interactable = value;
        _vambreSwapSwordButton.interactable = value;
        _prohyasClickElement.enabled = value;
        _vambreClickElement.enabled = value;
        _combatManager.DisableAttacks = !value;
    }

    private void Engage (bool value)
    {
        // Passes the value to `_combatManager.IsEngaged`, the same flag `Update` polls before
        // advancing the overlay once.
        _combatManager.IsEngaged = value;
    }

    /// <summary>
    /// Subscribes to each enemy alive at call time, so later waves need another call (see
    /// `OnNewWave`).
    /// </summary>
    private void RegisterEnemies()
    {
        for (int i = 0; i < _combatManager.AliveEnemies.Count; i++)
        {
            _combatManager.AliveEnemies[i].OnGetHit.AddListener(OnEnemyClick);
            _combatManager.AliveEnemies[i].OnDie.AddListener(OnEnemyDeath);
        }
    }

    private void InvokeAfter(Action action, float time)
    {
        if (action != null)
        {
            // The coroutine runs on this behaviour, so queued actions stop if the object is
            // destroyed before the delay ends.
            StartCoroutine(WaitAndDo (action, time));
        }
    }

    /// <summary>
    /// Moves on after the delay, unless the sequence has left the given step by then.
    /// </summary>
    private void NextSequenceAfter(TutorialIndex sequence, float time)
    {
        InvokeAfter(() =>
        {
            if (_sequence == sequence)
            {
                NextSequence();
            }
        }, time);
    }

    /// <summary>
    /// Waits for whatever `Yielders.Wait(time)` returns, then runs the action once.
    /// </summary>
    IEnumerator WaitAndDo(Action action, float time)
    {
        yield return Yielders.Wait(time);
        action();
    }
}
