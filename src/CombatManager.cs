/*
 * Runs one encounter between the party's heroes and the enemies of successive waves. Start binds
 * heroes to party data and hides all indicators, StartWave spawns a wave into the spawnpoint slots
 * and engages every participant, and ProcessTurn lets each living participant act and reports
 * which side won. Player input arrives through ActivateHero, SwapSwords, ActiveAttack,
 * PrimeAbility, PrimeItemUse and BackgroundClick. These share three flags, engaged, ability primed
 * and item use primed, and each flag gates the others. Attack is the damage path for heroes and
 * enemies alike: it applies duff modifiers, updates the alive lists on a death and shows a damage
 * floater.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SyradexSword;
using TMPro;
using UnityEngine;

public class CombatManager : MonoBehaviour
{
    [SerializeField]
    private EncounterHero[] _heroes;

    [SerializeField]
    private Animator _enemyContainer;

    [SerializeField]
    private Transform[] _enemySpawnpoints;

    [SerializeField]
    private DuffIndicator[] _duffIndicators;

    [SerializeField]
    private HealthBar[] _healthBars;

    [SerializeField]
    private AbilitySequence _abilitySequence;

    [SerializeField]
    private NohyasTypeChange _nohyasTypeChange;

    [Header("Bottom bar")]
    [SerializeField]
    private AbilityButton _abilityButton;

    [SerializeField]
    private ItemBar _itemBar;

    [SerializeField]
    private ItemButtonAnimation _itemButtonAnimation;

    [Space(5)]
    [SerializeField]
    private EncounterLootReward _lootReward;

    [SerializeField]
    private Screenshake _screenShake;

    [Header("Damage Floater")]
    [SerializeField]
    private Transform _floaterContainer;

    [SerializeField]
    private GameObject _floaterPrefab;

    [SerializeField]
    private Color _floaterNormalColor;

    [SerializeField]
    private Color _floaterEffectiveTypeColor;

    [SerializeField]
    private Color _floaterIneffectiveTypeColor;

    [Header("FX Prefabs")]
    [SerializeField]
    private Transform _healingPrefab;

    [SerializeField]
    private Transform _revivePrefab;

    [SerializeField]
    private GameObject _spawnEnemyPrefab;

    [SerializeField]
    private GameObject _ineffectiveHitPrefab;

    [SerializeField]
    private List<ElementFingerTap> _effectPrefabs;

    [SerializeField]
    private AudioClip _abilityActivatedSFX;

    [SerializeField]
    private AudioClip _abilityCancelledSFX;

    private bool _isEngaged;

    private bool _abilityPrimed;

    private int _trophySwordsSwapped;

    private Camera _mainCamera;

    /// <summary>
    /// Static, so the value outlives this instance and carries into later waves; -1 means no hero
    /// is active, and StartWave keeps any other value instead of choosing again.
    /// </summary>
    [System.NonSerialized]
    public static int ActiveHeroIndex = -1;

    /// <summary>
    /// One Damage object reused by every Attack call; Attack resets IsCrit and Result, ApplyDamage
    /// fills it, and the result, value and crit flag are read right after.
    /// </summary>
    private readonly Damage _damage = new Damage();

    private Vector3 _textSizeSmall = new Vector3(0.9f, 0.9f, 0.9f);
    private Vector3 _textSizeLarge = new Vector3(1.2f, 1.2f, 1.2f);

    private UnityEventExt.IntEvent _onSwordSwap = new UnityEventExt.IntEvent();
    private UnityEventExt.IntEvent _onSwapHero = new UnityEventExt.IntEvent();
    private UnityEngine.Events.UnityEvent _onAbilityPrimed = new UnityEngine.Events.UnityEvent();
    private UnityEngine.Events.UnityEvent _onAbilityUnprimed = new UnityEngine.Events.UnityEvent();
    private UnityEngine.Events.UnityEvent _onAbilityUsed = new UnityEngine.Events.UnityEvent();
    private UnityEventExt.IntEvent _onHeroHealed = new UnityEventExt.IntEvent();
    private UnityEventExt.IntEvent _onHeroDefeated = new UnityEventExt.IntEvent();
    private UnityEventExt.IntEvent _onHeroRevived = new UnityEventExt.IntEvent();
    private UnityEngine.Events.UnityEvent _onNewWave = new UnityEngine.Events.UnityEvent();

    /// <summary>
    /// Distinct element types of destroyed enemies; only its count is reported to the trophy
    /// controller.
    /// </summary>
    private List<Element.Type> _trophyElementTypes = new List<Element.Type>();

    /// <summary>
    /// Raised at the end of every Attack that reaches a living target, with that target and whether
    /// the hit was a crit.
    /// </summary>
    public Action<EncounterPawn, bool> OnAttack;

    /// <summary>
    /// The setter pushes the flag to every participant, so it may only be set after StartWave has
    /// built Participants.
    /// </summary>
    public bool IsEngaged
    {
        get { return _isEngaged; }
        set
        {
            _isEngaged = value;

            for (int i = 0; i < Participants.Count; i++)
            {
                Participants[i].IsEngaged = _isEngaged;
            }
        }
    }

    public bool AbilityPrimed
    {
        get { return _abilityPrimed; }
    }

    /// <summary>
    /// Counts non-null entries, so with Unity's overloaded null check a destroyed enemy counts as
    /// dead; an empty AllEnemies also gives true.
    /// </summary>
    public bool AllEnemiesAreDead
    {
        get { return AllEnemies.Count(enemy => enemy != null) == 0; }
    }

    public List<EncounterPawn> Participants { get; private set; }

    public List<EncounterHero> AliveHeroes { get; private set; }

    public List<Enemy> AliveEnemies { get; private set; }

    public List<Enemy> AllEnemies { get; private set; }

    public EncounterHero[] Heroes
    {
        get { return _heroes; }
    }

    public EncounterHero ActiveHero
    {
        get { return ActiveHeroIndex == -1 ? null : _heroes[ActiveHeroIndex]; }
    }

    /// <summary>
    /// Assumes exactly two heroes and returns the one that isn't active, e.g. index 1 gives
    /// _heroes[0].
    /// </summary>
    public EncounterHero PassiveHero
    {
        get { return ActiveHeroIndex == -1 ? null : ActiveHeroIndex == 0 ? _heroes[1] : _heroes[0]; }
    }

    public AbilitySequence AbilitySequence
    {
        get { return _abilitySequence; }
    }

    public bool ItemUsePrimed { get; private set; }

    public bool PerfectBattle { get; private set; }

    public int EnemyLevel { get; set; }

    public UnityEventExt.IntEvent OnSwordSwap
    {
        get { return _onSwordSwap; }
    }

    public UnityEventExt.IntEvent OnSwapHero
    {
        get { return _onSwapHero; }
    }

    public UnityEngine.Events.UnityEvent OnAbilityPrimed
    {
        get { return _onAbilityPrimed; }
    }

    public UnityEngine.Events.UnityEvent OnAbilityUnprimed
    {
        get { return _onAbilityUnprimed; }
    }

    public UnityEngine.Events.UnityEvent OnAbilityUsed
    {
        get { return _onAbilityUsed; }
    }

    public UnityEventExt.IntEvent OnHeroHealed
    {
        get { return _onHeroHealed; }
    }

    public UnityEventExt.IntEvent OnHeroDefeated
    {
        get { return _onHeroDefeated; }
    }

    public UnityEventExt.IntEvent OnHeroRevived
    {
        get { return _onHeroRevived; }
    }

    public UnityEngine.Events.UnityEvent OnNewWave
    {
        get { return _onNewWave; }
    }

    public bool DisableAttacks { get; set; }

    public bool BattleEnded { get; set; }

    public bool IsDuffActive
    {
        get
        {
            // Stops two short of the end; Start gives indicators 9 and up to the heroes, so when
            // the array ends at those two, only enemy indicators are checked.
            for (int i = 0; i < _duffIndicators.Length - 2 ; i++)
            {
                if (_duffIndicators[i].DuffIsActive)
                {
                    return true;
                }
            }

            return false;
        }
    }

    void Start()
    {
        Party party = Player.Instance.Party;

        for (int i = 0; i < _heroes.Length; i++)
        {
            // Hero i takes party hero i and duff indicator 9 + i, so two heroes use indicators 9
            // and 10.
            _heroes[i].Set(party.Heroes[i], _duffIndicators[9 + i]);
        }

        for (int i = 0; i < _duffIndicators.Length; i++)
        {
            _duffIndicators[i].SetVisible(false);
        }

        for (int i = 0; i < _healthBars.Length; i++)
        {
            _healthBars[i].SetVisible(false);
        }

        // Dead heroes are put into their dead state and kept out of AliveHeroes, so they never act
        // or get chosen as active.
        AliveHeroes = new List<EncounterHero>();
        foreach (var hero in _heroes)
        {
            if (hero.IsAlive)
            {
                AliveHeroes.Add(hero);
            }
            else
            {
                hero.BeDead();
            }
        }

        // AllEnemies is created once and grows across waves, while Participants and AliveEnemies
        // are rebuilt in every StartWave.
        AllEnemies = new List<Enemy>();
        _trophySwordsSwapped = 0;
        PerfectBattle = true;

        _mainCamera = Camera.main;
    }

    /// <summary>
    /// Returns the first living Enemy among the slot's children, or null when the slot holds none
    /// or only dead ones.
    /// </summary>
    public Enemy GetEnemyAtSlot(int slot)
    {
        var slotTransform = _enemySpawnpoints[slot];
        Enemy[] enemies = slotTransform.GetComponentsInChildren<Enemy>();

        foreach (var enemy in enemies)
        {
            if (enemy.IsAlive)
            {
                return enemy;
            }
        }

        return null;
    }

    public IEnumerator StartWave(Wave wave)
    {
        // Heroes go in first, so in ProcessTurn they act before the enemies spawned after them.
        Participants = new List<EncounterPawn>();
        foreach (var hero in _heroes)
        {
            Participants.Add(hero);
        }

        AliveEnemies = new List<Enemy>();
        for (int i = 0; i < _enemySpawnpoints.Length; i++)
        {
            // wave.Enemies is indexed by slot and needs at least one entry per spawnpoint; a null
            // entry leaves that slot empty.
            if (wave.Enemies[i] != null)
            {
                SpawnEnemy(i, wave.Enemies[i]);
            }
        }

        // On the first wave with two living heroes a random one of 0 or 1 is chosen, since
        // Random.Range excludes its int maximum; with one survivor, -1 makes ActivateHero take the
        // first living hero.
        ActivateHero(ActiveHeroIndex == -1
            ? AliveHeroes.Count == 2 ? UnityEngine.Random.Range(0, 2) : -1
            : ActiveHeroIndex);
        PassiveHero.TriggerHealingAnimation(true);

        StoryQuest quest = EncounterManager.StoryQuest;
        if (quest == null || quest.EnemiesPopIn)
        {
            _enemyContainer.SetTrigger("Show");
        }
        else
        {
            _enemyContainer.SetTrigger("ShowInstant");
        }

        // Participants are engaged only after this one-second wait following the show trigger.
        yield return new WaitForSeconds(1f);

        for (int i = 0; i < Participants.Count; i++)
        {
            Participants[i].Engage();
        }

        // If item use was left primed, the party stays disengaged until it is cancelled; a primed
        // ability is dropped without the cancel path.
        IsEngaged = !ItemUsePrimed;
        _abilityPrimed = false;

        _onNewWave.Invoke();
    }

    /// <summary>
    /// The enemy's index and duff indicator come from AliveEnemies.Count, not the slot, so enemies
    /// in slots 0 and 2 use indicators 0 and 1, while the health bar follows the slot.
    /// </summary>
    public Enemy SpawnEnemy(int slot, Enemy prefab, bool useEffect = false)
    {
        Enemy enemy = Instantiate(prefab, _enemySpawnpoints[slot].position, _enemySpawnpoints[slot].localRotation);
        if (enemy != null)
        {
            // Instantiate appends "(Clone)" to the name; copying the prefab name drops it.
            enemy.gameObject.name = prefab.name;
            enemy.transform.SetParent(_enemySpawnpoints[slot], true);
            enemy.Set(this, AliveEnemies.Count, _healthBars[slot], _duffIndicators[AliveEnemies.Count]);
            enemy.Slot = slot;
            SortToSlot(enemy.gameObject, slot);

            _abilitySequence.UpdateTargets();
            Participants.Add(enemy);
            AliveEnemies.Add(enemy);
            AllEnemies.Add(enemy);
        }

        if (useEffect)
        {
            Instantiate(_spawnEnemyPrefab, _enemySpawnpoints[slot].position, Quaternion.identity);
        }

        return enemy;
    }

    /// <summary>
    /// Lowers every renderer's sorting order, including inactive ones, by 50 per slot, so an enemy
    /// in slot 2 draws 100 orders below one in slot 0 and ends up behind it.
    /// </summary>
    public static void SortToSlot(GameObject enemy, int slot)
    {
        var vectorRenderers = enemy.GetComponentsInChildren<SVGImporter.SVGRenderer>(true);
        for (int i = 0; i < vectorRenderers.Length; i++)
        {
            vectorRenderers[i].sortingOrder -= slot * 50;
        }

        SpriteRenderer[] spriteRenderers = enemy.GetComponentsInChildren<SpriteRenderer>(true);
        for (int i = 0; i < spriteRenderers.Length; i++)
        {
            spriteRenderers[i].sortingOrder -= slot * 50;
        }
    }

    public void ResetWave()
    {
        _enemyContainer.SetTrigger("Hide");
    }

    public TurnResult ProcessTurn()
    {
        // A primed ability or item use leaves IsEngaged false, so those flags are checked too and
        // the turn still runs while either mode is open.
        if (IsEngaged || _abilityPrimed || ItemUsePrimed)
        {
            for (int i = 0; i < Participants.Count; i++)
            {
                // Destroyed enemies stay in Participants, so null entries are skipped along with
                // dead pawns.
                if (Participants[i] != null && Participants[i].IsAlive)
                {
                    Participants[i].Act(this);

                    // The outcome is checked after each action, so the turn ends at the first
                    // deciding action and later participants don't act; a hero loss is checked
                    // before an enemy loss.
                    if (AliveHeroes.Count == 0)
                    {
                        // Calling PrimeAbility while primed cancels it, refilling the charge and
                        // sending the unprimed event; it engages again, so disengaging comes after.
                        if (_abilityPrimed)
                        {
                            PrimeAbility();
                        }
                        IsEngaged = false;

                        if (!_itemBar.IsHidden)
                        {
                            _itemBar.SetVisible(false);
                        }
                        return TurnResult.EnemiesWon;
                    }
                    else if (AliveEnemies.Count == 0)
                    {
                        // All three flags are cleared directly, without PrimeAbility, so no cancel
                        // sound plays and the ability button isn't refilled.
                        IsEngaged = false;
                        _abilityPrimed = false;
                        ItemUsePrimed = false;
                        return TurnResult.HeroesWon;
                    }
                }
            }
        }

        return TurnResult.None;
    }

    public void ActivateHero(int index)
    {
        if (BattleEnded)
        {
            return;
        }

        if (ItemUsePrimed)
        {
            return;
        }

        // With an ability primed, tapping a hero can aim the ability at that hero; if
        // HandleAbility takes it, no swap happens.
        if (index != -1 && HandleAbility(_heroes[index]))
        {
            return;
        }

        // While primed but not consumed, switching heroes is blocked.
        if (_abilityPrimed)
        {
            return;
        }

        if (index != -1)
        {
            EncounterHero hero = _heroes[index];
            if (hero.IsAlive == false)
            {
                return;
            }
        }
        else
        {
            // -1 means take the first living hero; if none is alive, index stays -1, every hero is
            // deactivated and ActiveHero becomes null.
            for (int i = 0; i < _heroes.Length; i++)
            {
                if (_heroes[i].IsAlive)
                {
                    index = i;
                    break;
                }
            }
        }

        for (int i = 0; i < _heroes.Length; i++)
        {
            _heroes[i].SetActive(i == index);
        }

        // The swap event fires only on a real change, and before ActiveHeroIndex is updated.
        if (ActiveHeroIndex != index)
        {
            _onSwapHero.Invoke(index);
        }
        ActiveHeroIndex = index;
    }

    /// <summary>
    /// The swap event fires before the hero swaps. Every swap raises the trophy count, and swapping
    /// the passive hero's sword also makes that hero active.
    /// </summary>
    public void SwapSwords(int index)
    {
        if (_abilityPrimed || ItemUsePrimed)
        {
            return;
        }

        _onSwordSwap.Invoke(index);

        _heroes[index].SwapSwords();

        ++_trophySwordsSwapped;
        TrophyController.Instance.SetValue("SwordsSwapped", _trophySwordsSwapped);

        if (index != ActiveHeroIndex)
        {
            ActivateHero(index);
        }
    }

    /// <summary>
    /// With an ability primed, the tap spends it on the target instead of attacking. Otherwise, and
    /// only while engaged, it spawns a hit effect and has the active hero attack with a value of
    /// 100.
    /// </summary>
    public void ActiveAttack(EncounterPawn target, Vector3 eventPosition)
    {
        if (DisableAttacks)
        {
            return;
        }

        EncounterHero hero = ActiveHero;
        if (hero != null && !HandleAbility(target))
        {
            if (IsEngaged)
            {
                // The effect spawns one world unit along the camera ray through the tap point.
                Ray raycast = _mainCamera.ScreenPointToRay(eventPosition);
                Vector3 position = raycast.origin + raycast.direction;

                Element.Type swordElement = hero.Sword.Sword.ElementType;

                // A random prefab from the sword element's entry is picked first, then replaced by
                // the ineffective-hit prefab when the sword element differs from the enemy's
                // current form element.
                var effect = _effectPrefabs.Find(n => n.ElementType == swordElement);
                GameObject prefab = effect.Prefabs[UnityEngine.Random.Range(0, effect.Prefabs.Count)];
                if (swordElement != (target as Enemy).CurrentForm.ElementType)
                {
                    prefab = _ineffectiveHitPrefab;
                }

                ObjectPool.Spawn(prefab, position, Quaternion.identity);

                hero.ActiveAttack(this, target, 100f);
            }
        }
    }

    /// <summary>
    /// Any hit without the stronger element ends a perfect battle for the rest of this encounter.
    /// </summary>
    public void IncreaseAbilityCharge(float increase, bool hasStrongerElement)
    {
        _abilityButton.IncreaseAbilityCharge(increase, hasStrongerElement);

        if (!hasStrongerElement)
        {
            PerfectBattle = false;
        }
    }

    public bool IsAbilityAvailable
    {
        get
        {
            return ActiveHero != null && ActiveHero.IsAlive && (IsEngaged || _abilityPrimed);
        }
    }

    public string AbilityName
    {
        get
        {
            return ActiveHero != null ? ActiveHero.Sword.Sword.ActiveName : null;
        }
    }

    public SVGImporter.SVGAsset AbilityIcon
    {
        get
        {
            return ActiveHero != null ? ActiveHero.Sword.Sword.ActiveIcon : null;
        }
    }

    public EncounterSword AbilitySword
    {
        get
        {
            return ActiveHero != null ? ActiveHero.Sword : null;
        }
    }

    /// <summary>
    /// Toggles priming. Cancelling re-engages and refills the button; priming needs the party
    /// engaged and the charge exactly at the threshold, and it disengages the party until
    /// HandleAbility or a cancel.
    /// </summary>
    public void PrimeAbility()
    {
        if (_abilityPrimed)
        {
            SoundManager.PlaySfx(_abilityCancelledSFX, 1f);
            IsEngaged = true;
            _abilityPrimed = false;
            _abilityButton.Refill();
            _abilitySequence.RemovePrime();
            _onAbilityUnprimed.Invoke();
        }
        else if (IsEngaged
            && Player.Instance.AbilityCharge == Player.Instance.AbilityChargeThreshold)
        {
            SoundManager.PlaySfx(_abilityActivatedSFX, 1f);
            IsEngaged = false;
            _abilityPrimed = true;
            _abilitySequence.Prime();
            _onAbilityPrimed.Invoke();
        }
    }

    /// <summary>
    /// Spends the prime only on a target that is attackable and has an indicator; otherwise it
    /// returns false and the prime stays. The charge drops to zero and IsEngaged stays false until
    /// OnAbilityDone.
    /// </summary>
    private bool HandleAbility(EncounterPawn target)
    {
        if (_abilityPrimed)
        {
            if (!target.IsAttackable) return false;
            if (!target.HasIndicator) return false;

            _abilityPrimed = false;
            _abilitySequence.Activate(target, OnAbilityDone);
            Player.Instance.AbilityCharge = 0f;
            _onAbilityUsed.Invoke();

            _nohyasTypeChange.AddAbilityTime();

            return true;
        }

        return false;
    }

    /// <summary>
    /// Passed to AbilitySequence.Activate as the completion callback, it re-engages the party and
    /// resets the button's cooldown.
    /// </summary>
    private void OnAbilityDone()
    {
        IsEngaged = true;
        _abilityPrimed = false;
        _abilityButton.ResetCooldown();
    }

    /// <summary>
    /// Toggles the item bar; opening it disengages the party, and ProcessTurn keeps running because
    /// ItemUsePrimed is in its condition.
    /// </summary>
    public void PrimeItemUse()
    {
        if (ItemUsePrimed)
        {
            _itemBar.SetVisible(false);
            ItemUsePrimed = false;
            IsEngaged = true;
        }
        else
        {
            _itemBar.SetVisible(true);
            ItemUsePrimed = true;
            IsEngaged = false;
        }
    }

    public void ShowAliveHeroIndicators()
    {
        for (int i = 0; i < AliveHeroes.Count; i++)
        {
            AliveHeroes[i].ShowIndicator(true);
        }
    }

    public void ShowDeadHeroIndicators()
    {
        for (int i = 0; i < _heroes.Length; i++)
        {
            if (!_heroes[i].IsAlive)
            {
                _heroes[i].ShowIndicator(true);
            }
        }
    }

    public void RemoveHeroIndicators()
    {
        _heroes[0].ShowIndicator(false);
        _heroes[1].ShowIndicator(false);
    }

    /// <summary>
    /// Ignored while TutorialIndex is below 3; otherwise cancels whichever mode is primed.
    /// </summary>
    public void BackgroundClick()
    {
        if (Player.Instance.TutorialIndex < 3)
        {
            return;
        }

        if (_abilityPrimed)
        {
            PrimeAbility();
        }

        if (ItemUsePrimed)
        {
            PrimeItemUse();
        }
    }

    /// <summary>
    /// Returns early for a null or dead target, so OnAttack and the floater fire only for hits on
    /// living pawns.
    /// </summary>
    public void Attack(EncounterPawn source, Element.Type elementType, float attack, EncounterPawn target)
    {
        if (target == null)
        {
            return;
        }

        if (!target.IsAlive)
        {
            return;
        }

        _damage.IsCrit = false;
        _damage.Result = Result.None;
        // The source holds one Duff; an AttackDuff or EnrageDuff raises the attack by its
        // AttackChange fraction, e.g. 100 with 0.25 becomes 125.
        var attackDuff = source.Duff as AttackDuff;
        if (attackDuff != null)
        {
            attack += attack * attackDuff.AttackChange;
        }
        var enrage = source.Duff as EnrageDuff;
        if (enrage != null)
        {
            attack += attack * enrage.AttackChange;
        }
        target.ApplyDamage(elementType, attack, _damage);

        // After each hero hit, the lowest health among all heroes, dead ones included, goes to the
        // item button animation.
        if (source is EncounterHero)
        {
            float health = float.MaxValue;
            for (int i = 0; i < _heroes.Length; i++)
            {
                health = Mathf.Min(health, _heroes[i].Health);
            }

            _itemButtonAnimation.UpdateActionTime(health);
        }

        if (_damage.Result == Result.TargetDied)
        {
            var hero = target as EncounterHero;
            if (hero != null)
            {
                // The defeated event gets the hero's index in AliveHeroes, taken before removal,
                // not its index in _heroes; ActivateHero(-1) then moves control to the first
                // living hero.
                int index = AliveHeroes.IndexOf(hero);
                _onHeroDefeated.Invoke(index);
                AliveHeroes.Remove(hero);
                ActivateHero(-1);
            }

            var enemy = target as Enemy;
            if (enemy != null)
            {
                AliveEnemies.Remove(enemy);
            }
        }

        if (target.FloaterPoint != null)
        {
            GameObject floater = ObjectPool.Spawn(_floaterPrefab);
            floater.transform.SetParent(_floaterContainer, false);
            floater.transform.position = target.FloaterPoint.position;
            Vector3 size = Vector3.one;
            // The floater's own scale is reset to one, since it may come back from the pool; the
            // size chosen below scales only its text.
            floater.transform.localScale = size;

            // Hits on heroes keep the normal color at scale one; enemy hits get the large
            // effective color when the element is stronger, and the small ineffective color
            // otherwise.
            Color color = _floaterNormalColor;
            if (target is Enemy)
            {
                Element.Type targetElement = (target as Enemy).CurrentForm.ElementType;
                if (Element.IsStronger(elementType, targetElement))
                {
                    color = _floaterEffectiveTypeColor;
                    size = _textSizeLarge;
                    // The screen shakes only when the attacker is the active hero.
                    if (_heroes[ActiveHeroIndex] == (source as EncounterHero))
                    {
                        _screenShake.DoPunch(0.2f);
                    }
                }
                else
                {
                    color = _floaterIneffectiveTypeColor;
                    size = _textSizeSmall;
                }
            }

            floater.GetComponent<DamageFloater>().SetDamage(_damage.Value, color, size);
        }

        if (OnAttack != null)
        {
            OnAttack(target, _damage.IsCrit);
        }
    }

    public void RandomEnemyTypeChange(Action onTypeChanged)
    {
        _nohyasTypeChange.Activate(onTypeChanged);
    }

    public void ApplyDuff(Duff duff, EncounterPawn target)
    {
        target.ApplyDuff(duff);
    }

    /// <summary>
    /// Only plays the healing effect at the hero's center and raises the healed event; health isn't
    /// changed here.
    /// </summary>
    public void Heal(int index)
    {
        EncounterHero hero = _heroes[index];
        Instantiate(_healingPrefab, hero.CenterPoint.position, hero.CenterPoint.localRotation);
        _onHeroHealed.Invoke(index);
    }

    public void Heal(EncounterPawn pawn)
    {
        Instantiate(_healingPrefab, pawn.CenterPoint.position, pawn.CenterPoint.localRotation);
    }

    /// <summary>
    /// The revived hero is engaged and appended to AliveHeroes, so that list's order can differ
    /// from _heroes; the active hero is not changed.
    /// </summary>
    public void Revive(int index)
    {
        EncounterHero hero = _heroes[index];
        hero.Revive();
        hero.Engage();
        AliveHeroes.Add(hero);
        Instantiate(_revivePrefab, hero.CenterPoint.position, hero.CenterPoint.localRotation);
        _onHeroRevived.Invoke(index);
    }

    public void SpawnCoins(Vector2 position, float modifier, bool addToCounter)
    {
        _lootReward.CreateAutoLoot(position, modifier, addToCounter);
    }

    public void SetTrophyTypeDestroyed(Element.Type type)
    {
        // None is never counted, and a type already recorded doesn't raise the count.
        if (type == Element.Type.None)
        {
            return;
        }

        if (_trophyElementTypes.Contains(type))
        {
            return;
        }

        _trophyElementTypes.Add(type);
        
        TrophyController.Instance.SetValue("DifferentEnemyTypeDestroyed", _trophyElementTypes.Count);
    }

    public Enemy SelectEnemy()
    {
        return SelectOne(AliveEnemies);
    }

    /// <summary>
    /// Returns default(T) for an empty list; otherwise a uniform pick, since Random.Range's int
    /// maximum is exclusive.
    /// </summary>
    private static T SelectOne<T>(IList<T> collection)
    {
        return collection.Count == 0 ? default(T) : collection[UnityEngine.Random.Range(0, collection.Count)];
    }
}
