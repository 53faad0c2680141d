using System.Collections;
using SVGImporter;
using UnityEngine;

/// <summary>
/// A fighter in a battle, hero or enemy. While engaged it acts every turn: its attack cooldown and its
/// status effect run down. A hit goes through ApplyDamage, which scales it by the element table and either
/// kills the pawn or hurts it.
/// </summary>
public abstract class EncounterPawn : MonoBehaviour
{
    #region Fields

    [SerializeField]
    private Transform _centerPoint;

    [SerializeField]
    private Transform _floaterPoint;

    /// <summary>
    /// Marks the pawn as a target for an ability or an item.
    /// </summary>
    [SerializeField]
    private GameObject _indicator;

    private DuffIndicator _duffIndicator;

    private UnityEventExt.PawnEvent _onGetHit = new UnityEventExt.PawnEvent();

    private float _duffTimer;

    #endregion

    #region Properties

    public abstract bool IsAlive { get; }

    /// <summary>
    /// Health as a fraction of the maximum, 0 to 1.
    /// </summary>
    public abstract float Health { get; }

    public bool IsEngaged { get; set; }

    /// <summary>
    /// Seconds until the pawn can attack again; it runs down while the pawn acts.
    /// </summary>
    public float Cooldown { get; set; }

    /// <summary>
    /// The status effect on the pawn; null when there is none.
    /// </summary>
    public Duff Duff { get; private set; }

    /// <summary>
    /// Every hit the pawn takes, the fatal one too.
    /// </summary>
    public UnityEventExt.PawnEvent OnGetHit
    {
        get { return _onGetHit; }
    }

    public Transform CenterPoint
    {
        get { return _centerPoint; }
    }

    public Transform FloaterPoint
    {
        get { return _floaterPoint; }
    }

    public bool HasIndicator
    {
        get { return _indicator != null && _indicator.activeSelf; }
    }

    /// <summary>
    /// Whether an ability may be aimed at the pawn.
    /// </summary>
    public virtual bool IsAttackable
    {
        get { return IsAlive; }
    }

    /// <summary>
    /// The element the pawn takes hits in; None takes every hit at normal strength.
    /// </summary>
    protected virtual Element.Type ElementType
    {
        get { return Element.Type.None; }
    }

    #endregion

    #region Functions

    public void Set(DuffIndicator duffIndicator)
    {
        _duffIndicator = duffIndicator;
    }

    /// <summary>
    /// Readies the pawn for a wave: no cooldown and no status effect left from before.
    /// </summary>
    public virtual void Engage()
    {
        Cooldown = 0f;
        RemoveDuff();
    }

    public virtual void Act(CombatManager combatManager)
    {
        if (Cooldown > 0f)
        {
            Cooldown = Mathf.Max(0f, Cooldown - Time.deltaTime);
        }

        if (Duff != null)
        {
            _duffTimer += Time.deltaTime;
            if (_duffIndicator != null)
            {
                _duffIndicator.UpdateTimer(_duffTimer);
            }
            if (_duffTimer > Duff.Duration)
            {
                Duff = null;
            }
        }
    }

    /// <summary>
    /// A hit in the given element: the attack times the element multiplier against this pawn's element,
    /// three times as much when they match. The damage record tells the caller what happened.
    /// </summary>
    public void ApplyDamage(Element.Type elementType, float attack, Damage damage)
    {
        damage.Value = attack * Element.GetMultiplier(elementType, ElementType);
        damage.IsCrit = Element.IsStronger(elementType, ElementType);

        if (IsFatalHit(damage.Value))
        {
            damage.Result = Result.TargetDied;
            Die();
        }
        else
        {
            TakeDamage(damage);
        }

        _onGetHit.Invoke(this);
    }

    /// <summary>
    /// Puts the effect on the pawn, replacing the one it had, and starts its indicator.
    /// </summary>
    public void ApplyDuff(Duff duff)
    {
        Duff = duff;
        _duffTimer = 0f;

        if (_duffIndicator != null)
        {
            _duffIndicator.SetDuff(duff);
            if (_centerPoint != null)
            {
                _duffIndicator.SetPosition(_centerPoint.position);
            }
        }
    }

    /// <summary>
    /// Whether the damage kills the pawn; a fatal hit takes the health here.
    /// </summary>
    public abstract bool IsFatalHit(float damage);

    /// <summary>
    /// Heals a share of the maximum health, 0.5 being half of it.
    /// </summary>
    public abstract void Heal(float factor);

    public void ShowIndicator(bool value)
    {
        if (_indicator != null)
        {
            _indicator.SetActive(value);
        }
    }

    public void SetColor(SVGRenderer targetRenderer, Color color)
    {
        targetRenderer.color = color;
    }

    /// <summary>
    /// Fades the renderer's colour to the given one, slowly at first; speed 7 takes a seventh of a second.
    /// </summary>
    public IEnumerator ColorFadeIn(SVGRenderer targetRenderer, Color color, float speed)
    {
        Color start = targetRenderer.color;
        for (float t = 0f; t < 1f; t += Time.deltaTime * speed)
        {
            SetColor(targetRenderer, Color.Lerp(start, color, t * t));
            yield return null;
        }
        SetColor(targetRenderer, color);
    }

    /// <summary>
    /// Fades the renderer's colour to the given one, quickly at first.
    /// </summary>
    public IEnumerator ColorFadeOut(SVGRenderer targetRenderer, Color color, float speed)
    {
        Color start = targetRenderer.color;
        for (float t = 0f; t < 1f; t += Time.deltaTime * speed)
        {
            SetColor(targetRenderer, Color.Lerp(start, color, 1f - (1f - t) * (1f - t)));
            yield return null;
        }
        SetColor(targetRenderer, color);
    }

    protected abstract void TakeDamage(Damage result);

    /// <summary>
    /// Leaves the fight: no longer engaged, no effect and no target marker.
    /// </summary>
    protected virtual void Die()
    {
        IsEngaged = false;
        RemoveDuff();
        ShowIndicator(false);
    }

    private void RemoveDuff()
    {
        Duff = null;
        if (_duffIndicator != null)
        {
            _duffIndicator.SetVisible(false);
        }
    }

    #endregion
}
