using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// An enemy of a wave. Whenever its cooldown runs out it strikes the active hero in the element of its
/// current form; a tap on it is the active hero's attack. Health and attack grow by a tenth for each enemy
/// level of the encounter, and a dead enemy leaves the field after its death animation.
/// </summary>
public class Enemy : EncounterPawn, IPointerDownHandler
{
    #region Fields

    private const float LevelIncrease = 0.1f;

    /// <summary>
    /// Later enemies of a wave wait this much longer for their first strike, so a wave does not strike at
    /// once.
    /// </summary>
    private const float FirstAttackStagger = 0.3f;

    private const float RemoveDelay = 1f;

    [SerializeField]
    private List<EnemyForm> _forms = new List<EnemyForm>();

    [SerializeField]
    private float _health = 100f;

    [SerializeField]
    private float _attack = 10f;

    /// <summary>
    /// Seconds between two strikes.
    /// </summary>
    [SerializeField]
    private float _attackInterval = 2f;

    /// <summary>
    /// Experience the party gets for the enemy at enemy level 0.
    /// </summary>
    [SerializeField]
    private float _exp = 10f;

    [SerializeField]
    private Animator _animator;

    /// <summary>
    /// Where a taunt balloon points to.
    /// </summary>
    [SerializeField]
    private Transform _tauntBalloonPoint;

    private CombatManager _combatManager;

    private HealthBar _healthBar;

    private int _formIndex;

    private int _index;

    private float _maxHealth;

    private float _currentHealth;

    private float _attackValue;

    private UnityEventExt.PawnEvent _onDie = new UnityEventExt.PawnEvent();

    #endregion

    #region Properties

    public EnemyForm CurrentForm
    {
        get { return _forms[_formIndex]; }
    }

    public float Exp
    {
        get { return _exp; }
    }

    public int FormCount
    {
        get { return _forms.Count; }
    }

    public int Slot { get; set; }

    /// <summary>
    /// The enemy has died and, its death animation over, leaves the field.
    /// </summary>
    public UnityEventExt.PawnEvent OnDie
    {
        get { return _onDie; }
    }

    public Transform TauntBalloonPoint
    {
        get { return _tauntBalloonPoint; }
    }

    public override bool IsAlive
    {
        get { return _currentHealth > 0f; }
    }

    public override float Health
    {
        get { return _maxHealth > 0f ? _currentHealth / _maxHealth : 0f; }
    }

    protected override Element.Type ElementType
    {
        get { return CurrentForm.ElementType; }
    }

    #endregion

    #region Functions

    /// <summary>
    /// Joins the battle as the index-th enemy of the wave, at the battle's enemy level.
    /// </summary>
    public void Set(CombatManager combatManager, int index, HealthBar healthBar, DuffIndicator duffIndicator)
    {
        _combatManager = combatManager;
        _index = index;
        _healthBar = healthBar;
        Set(duffIndicator);

        float levelFactor = 1f + LevelIncrease * combatManager.EnemyLevel;
        _maxHealth = _health * levelFactor;
        _currentHealth = _maxHealth;
        _attackValue = _attack * levelFactor;

        _healthBar.SetPawn(this);
    }

    /// <summary>
    /// Takes the next of its forms, the first after the last.
    /// </summary>
    public void NextForm()
    {
        _formIndex = (_formIndex + 1) % _forms.Count;
    }

    public override void Engage()
    {
        base.Engage();
        Cooldown = _attackInterval + _index * FirstAttackStagger;
        _healthBar.SetVisible(true);
    }

    public override void Act(CombatManager combatManager)
    {
        if (!IsEngaged)
        {
            return;
        }
        base.Act(combatManager);

        if (Cooldown <= 0f)
        {
            EncounterHero target = combatManager.ActiveHero;
            if (target != null && target.IsAlive)
            {
                if (_animator != null)
                {
                    _animator.SetTrigger("Attack");
                }
                combatManager.Attack(this, CurrentForm.ElementType, _attackValue, target);
            }
            Cooldown = _attackInterval;
        }
    }

    /// <summary>
    /// Seconds until the next strike, in place of what is left of the interval.
    /// </summary>
    public void SetCooldown(float cooldown)
    {
        Cooldown = cooldown;
    }

    public override bool IsFatalHit(float damage)
    {
        if (_currentHealth - damage <= 0f)
        {
            _currentHealth = 0f;
            return true;
        }
        return false;
    }

    public override void Heal(float factor)
    {
        if (IsAlive)
        {
            _currentHealth = Mathf.Min(_maxHealth, _currentHealth + factor * _maxHealth);
        }
    }

    /// <summary>
    /// A tap on the enemy is the active hero's attack on it.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (_combatManager != null)
        {
            _combatManager.ActiveAttack(this, eventData.position);
        }
    }

    protected override void TakeDamage(Damage result)
    {
        _currentHealth -= result.Value;
        if (_animator != null)
        {
            _animator.SetTrigger("Hurt");
        }
    }

    /// <summary>
    /// Counts the enemy's element for the trophy, hides its bar and removes it once the death animation is
    /// done, which is when the battle stops counting it.
    /// </summary>
    protected override void Die()
    {
        base.Die();
        _healthBar.SetVisible(false);
        _combatManager.SetTrophyTypeDestroyed(CurrentForm.ElementType);
        if (_animator != null)
        {
            _animator.SetTrigger("Die");
        }
        StartCoroutine(Leave());
    }

    private IEnumerator Leave()
    {
        yield return Yielders.Wait(RemoveDelay);
        _onDie.Invoke(this);
        Destroy(gameObject);
    }

    #endregion
}
