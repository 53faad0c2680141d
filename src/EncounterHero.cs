/*
 * Drives one hero on the battlefield by tying a Hero model's hit points to animation, sound, the
 * sword-swap button and the element ring. Set must run before the rest, since every other member
 * reads Hero or the sword it binds. Only one hero is active at a time; SetActive switches roles.
 * An active hero attacks through ActiveAttack, while an inactive one slowly regenerates in Act.
 * Damage flows in through IsFatalHit and TakeDamage, which also invoke OnTakeDamage. Swapping
 * swords re-rolls the attack stance and fades the ring to the new element's colour through a
 * tracked set of coroutines.
 */
using SVGImporter;
using SyradexSword;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class EncounterHero : EncounterPawn
{
    [SerializeField]
    private EncounterSword _encounterSword;
    [SerializeField]
    private GameObject _elementRing;
    [SerializeField]
    private SVGRenderer _subRing;
    [SerializeField]
    private SVGRenderer _elementIcon;
    [SerializeField]
    private Animator _activeAnimator;
    [SerializeField]
    private Animator _animator;
    [SerializeField]
    private Transform _shooterPoint;
    [SerializeField]
    private HealthBar _healthBar;
    [SerializeField]
    private GameObject _swordSwapButton;
    [SerializeField]
    private Transform _hitParticlePoint;

    [Header("Audio")]
    [SerializeField]
    private AudioClip _heroDefeated;
    [SerializeField]
    private AudioClip _heroRevived;
    [SerializeField]
    private AudioClip _characterSwap;
    [SerializeField]
    private SoundGroup _heroHit;
    [SerializeField]
    private SoundGroup _healingSFX;

    private bool _isActive;
    private float _currentHealTime = HealTime;
    /// <summary>
    /// Holds every running ring-fade coroutine, outer and inner, so that a new fade can stop all of
    /// them before it starts.
    /// </summary>
    private List<IEnumerator> _coroutines = new List<IEnumerator>();

    private UnityEvent _onTakeDamage = new UnityEvent();

    const float HealTime = 3f;
    const float HealPercentage = 0.045f;
    const float FadeSpeed = 7f;
    const float AttackAnimationSpeed = 1.5f;

    /// <summary>
    /// Animator parameter hashes, filled once in Start so that later calls avoid hashing strings.
    /// </summary>
    int idAttack;
    int idStance;
    int idHurt;
    int idDie;
    int idBeDead;
    int idRevive;
    int idSpeed;
    int doIdle;
    int doVictory;
    private int _currentStance;
    private int pressed;
    private int _activate;
    private int _deActivate;
    private int show;
    private int ability;

    public Hero Hero { get; private set; }
    public override bool IsAlive { get { return Hero.HitPoints.Current > 0; } }
    public override float Health { get { return Hero.HitPoints.Current / Hero.HitPoints.Maximum; } }
    public EncounterSword Sword { get { return _encounterSword; } }
    public Transform HitPoint { get { return _hitParticlePoint; } }
    public UnityEvent OnTakeDamage { get { return _onTakeDamage; } }

    void Start()
    {
        idAttack = Animator.StringToHash("Attack");
        idStance = Animator.StringToHash("StanceValue");
        idHurt = Animator.StringToHash("Hurt");
        idDie = Animator.StringToHash("Die");
        idBeDead = Animator.StringToHash("BeDead");
        idRevive = Animator.StringToHash("Revive");
        idSpeed = Animator.StringToHash("AttackSpeed");
        doIdle = Animator.StringToHash("DoIdle");
        doVictory = Animator.StringToHash("Victory");
        pressed = Animator.StringToHash("Pressed");
        _activate = Animator.StringToHash("Activate");
        _deActivate = Animator.StringToHash("Deactivate");
        show = Animator.StringToHash("Show");
        ability = Animator.StringToHash("Ability");
    }

    public void Set(Hero hero, DuffIndicator duffIndicator)
    {
        // The base call comes first, and Hero is assigned before the sword is bound, because
        // IsAlive and the display calls below read Hero.
        Set(duffIndicator);
        Hero = hero;
        _encounterSword.Set(Hero);

        if (!IsAlive)
        {
            ShowSword(false);
        }

        SetSwordDisplay(false);
        // On a fresh instance _isActive is already false, so this does nothing; it only resets a
        // hero that was active before.
        SetActive(false);
        ShowIndicator(false);
        _healthBar.SetPawn(this);
    }

    public void SwapSwords()
    {
        _encounterSword.Swap();
        SoundManager.PlayVoiceFromAssetBundle("swords", _encounterSword.Sword.SwordVoiceName);
        SetSwordDisplay(true);
        _swordSwapButton.GetComponent<Animator>().SetTrigger(pressed);
    }

    public override void Engage()
    {
        base.Engage();
        // Through tutorial step 1 the sword button stays hidden even for a living hero.
        if (Player.Instance.TutorialIndex <= 1)
        {
            return;
        }
        if (IsAlive)
        {
            ShowSword(true);
        }
    }

    public override void Act(CombatManager combatManager)
    {
        if (!IsEngaged)
        {
            return;
        }
        base.Act(combatManager);
        // Passive regeneration applies only to the inactive hero and stops at full health. Every
        // HealTime seconds it heals HealPercentage of the maximum, so a hero with 200 max HP gains
        // 9 HP every 3 seconds.
        if (_isActive)
        {
            return;
        }
        if (Mathf.Approximately(Health, 1))
        {
            return;
        }
        _currentHealTime -= Time.deltaTime;
        if (_currentHealTime <= 0)
        {
            _currentHealTime = HealTime;
            ObjectPool.Spawn("HealingParticlesPassive", CenterPoint.position, default(Quaternion));
            Heal(HealPercentage);
            _healingSFX.Play();
        }
    }

    protected override void Die()
    {
        base.Die();
        SetAbilityState(false);
        ShowSword(false);
        _animator.SetTrigger(idDie);
        SoundManager.PlayVoice(_heroDefeated);
    }

    public override bool IsFatalHit(float damage)
    {
        float current = Hero.HitPoints.Current;
        // Before tutorial step 3 no hit is ever fatal.
        if (Player.Instance.TutorialIndex < 3)
        {
            return false;
        }
        // A hit is fatal when fewer than 1 HP would remain, so 5 HP against 4.5 damage leaves 0.5
        // and counts. Only a fatal hit applies its damage here; a non-fatal one leaves HP
        // unchanged.
        if (current - damage < 1)
        {
            _onTakeDamage.Invoke();
            Hero.HitPoints.Current -= damage;
            return true; //will die
        }
        return false;
    }

    public void BeDead()
    {
        // This calls the base Die directly and skips this class's override, so the defeat voice
        // and the ability-state reset do not happen; only the BeDead pose is shown.
        base.Die();
        ShowSword(false);
        _animator.SetTrigger(idBeDead);
    }

    public void Revive()
    {
        ShowSword(true);
        // Clears any queued Hurt trigger so that it cannot fire after the revive animation.
        _animator.ResetTrigger(idHurt);
        _animator.SetTrigger(idRevive);
        SoundManager.PlaySfx(_heroRevived);
    }

    public void SetActive(bool value)
    {
        if (value != _isActive)
        {
            // Acts only on an actual change. Each switch restarts the heal timer and plays the
            // idle/healing pose while inactive. Activation zeroes Cooldown so the new hero can
            // attack at once.
            _isActive = value;
            _activeAnimator.SetTrigger(value ? _activate : _deActivate);
            _currentHealTime = HealTime;
            TriggerHealingAnimation(!value);
            if (_isActive)
            {
                SoundManager.PlaySfx(_characterSwap);
                Cooldown = 0;
            }
        }
    }
    public void SetCurrentHealTime(float value)
    {
        _currentHealTime = value;
    }

    public void TriggerHealingAnimation(bool value)
    {
        _animator.SetBool(doIdle, value);
    }

    public void TriggerVictoryAnimation(bool value)
    {
        if (IsAlive)
        {
            ShowSword(false);
            _animator.SetBool(doVictory, value);
        }
    }

    public void ShowSword(bool value)
    {
        _swordSwapButton.GetComponent<Animator>().SetBool(show, value);
    }

    public float TriggerAbility(CombatManager combatManager, params EncounterPawn[] target)
    {
        return _encounterSword.ActiveAbility.Execute(combatManager, this, target);
    }

    public void SetAbilityState(bool value)
    {
        _animator.SetBool(ability, value);
    }

    public void ActiveAttack(CombatManager combatManager, EncounterPawn target, float cooldownFactor = 1f)
    {
        if (!IsEngaged)
        {
            return;
        }
        // The attack needs a ready cooldown and a living target. The element bonus counts only
        // against Enemy targets, and it only changes how much ability charge is gained.
        if (Cooldown <= 0 && target != null && target.IsAlive)
        {
            var sword = _encounterSword.Sword;
            HandleAttack(combatManager, sword, target, AttackAnimationSpeed);
            var strongAgainst = false;
            if (target is Enemy)
            {
                var attackerType = sword.ElementType;
                var targetType = (target as Enemy).CurrentForm.ElementType;
                if (Element.IsStronger(attackerType, targetType))
                {
                    strongAgainst = true;
                }
            }
            combatManager.IncreaseAbilityCharge(sword.AbilityChargeIncrease, strongAgainst);
            // Cooldown grows by sword weight divided by the factor; weight 3 with factor 2 adds
            // 1.5. A factor of zero or below adds no cooldown.
            if (cooldownFactor > 0)
            {
                Cooldown += sword.Weight / cooldownFactor;
            }
        }
    }

    public void PlayAttackVisual(EncounterPawn target, float animationSpeed)
    {
        PlayAttackVisual(_encounterSword.Sword, target, animationSpeed);
    }

    public void PlayAnimation(string triggerName)
    {
        _animator.SetTrigger(triggerName);
    }


    public override void Heal(float factor)
    {
        if (IsEngaged)
        {
            if (Hero.IsAlive)
            {
                // Heals a fraction of maximum HP, capped at the maximum. At 190 of 200 HP, a
                // factor of 0.1 gives 210, which is clamped to 200. The heal is skipped while the
                // pawn is not engaged or the hero is dead.
                Hero.HitPoints.Current += factor * Hero.HitPoints.Maximum;
                Hero.HitPoints.Current = Mathf.Min(Hero.HitPoints.Current, Hero.HitPoints.Maximum);
            }
        }
    }

    protected override void TakeDamage(Damage result)
    {
        _onTakeDamage.Invoke();
        Hero.HitPoints.Current -= result.Value;
        // During the tutorial, HP left at or below 10 is set to exactly 10, so 12 HP hit for 20
        // ends at 10 rather than -8.
        if (Player.Instance.TutorialIndex < 3)
        {
            if (Hero.HitPoints.Current <= 10)
            {
                Hero.HitPoints.Current = 10;
            }
        }
        _animator.SetTrigger(idHurt);
        ObjectPool.Spawn("FingerTap04", _hitParticlePoint.position, default(Quaternion));
        _heroHit.Play();
    }

    private void HandleAttack(CombatManager combatManager, SyradexSword.Sword sword, EncounterPawn target, float animationSpeed)
    {
        combatManager.Attack(this, sword.ElementType, sword.Attack, target);
        PlayAttackVisual(sword, target, animationSpeed);
    }

    private void PlayAttackVisual(SyradexSword.Sword sword, EncounterPawn target, float animationSpeed)
    {
        SetStance(sword);

        _animator.SetFloat(idSpeed, animationSpeed);
        _animator.SetTrigger(idAttack);
    }

    private void SetSwordDisplay(bool useAnimation)
    {
        // Every sword change re-rolls the stance. The ring either fades through the effect or is
        // recoloured at once, and the icon is always set directly.
        SetStance(_encounterSword.Sword);

        var type = _encounterSword.Sword.ElementType;

        Color color = SwordCollection.Instance.GetColorOfType(type);

        if (useAnimation)
        {
            FadeRingTo(color);
        }
        else
        {
            SetColor(_subRing, color);
        }

        _elementIcon.vectorGraphics = SwordCollection.Instance.GetUIIconOfType(type);
        SetColor(_elementIcon, color);
    }

    public void SetRing(bool active)
    {
        _elementRing.SetActive(active);
    }

    private void FadeRingTo(Color target)
    {
        GameObject animatedRing = ObjectPool.Spawn("SwordChangeEffect", CenterPoint.position, default(Quaternion));
        animatedRing.transform.parent = CenterPoint;

        // Stops every fade still tracked, including the inner steps of a previous fade, so that
        // two fades never fight over the ring colour.
        for (int i = 0; i < _coroutines.Count; i++)
        {
            StopCoroutine(_coroutines[i]);
        }
        _coroutines.Clear();

        IEnumerator fade = FadeImageColor(_subRing, target);
        StartCoroutine(fade);
        _coroutines.Add(fade);
    }

    private IEnumerator FadeImageColor(SVGRenderer targetRenderer, Color targetColor)
    {
        // The fade runs in two steps, first to white and then to the element colour, one after the
        // other. Both are registered so that FadeRingTo can interrupt either step. The list is
        // cleared once they finish.
        IEnumerator coroutineA = ColorFadeIn(targetRenderer, Color.white, FadeSpeed);
        IEnumerator coroutineB = ColorFadeOut(targetRenderer, targetColor, FadeSpeed);
        _coroutines.Add(coroutineA);
        _coroutines.Add(coroutineB);
        yield return StartCoroutine(coroutineA);
        yield return StartCoroutine(coroutineB);
        _coroutines.Clear();
    }

    /// <summary>
    /// Picks a random stance 0 to 3 that differs from the current one, so two attacks in a row
    /// never share an animation.
    /// </summary>
    void SetStance(SyradexSword.Sword sword)
    {
        // _currentStance starts at 0, so the first attack always picks 1, 2 or 3.
        int random = _currentStance;
        while (random == _currentStance)
        {
            random = Random.Range(0, 4);
        }
        _animator.SetInteger(idStance, random);
        _currentStance = random;
    }

    public void OnItemHoverIn()
    {
        // Enlarges the hero by 10% while an item is hovered over it; OnItemHoverOut restores the
        // 0.1 scale.
        transform.localScale = new Vector3(0.11f, 0.11f, 0.11f);
    }

    public void OnItemHoverOut()
    {
        transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
    }
}
