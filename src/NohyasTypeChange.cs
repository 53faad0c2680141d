using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Nohyas' spell: a living enemy with more than one form takes its next form, so the heroes have to change
/// swords. The spell waits out the abilities used while it builds up, each adding its time.
/// </summary>
public class NohyasTypeChange : MonoBehaviour
{
    [SerializeField]
    private CombatManager _combatManager;

    [SerializeField]
    private Animator _animator;

    /// <summary>
    /// Seconds the spell builds up before the change.
    /// </summary>
    [SerializeField]
    private float _castTime = 1f;

    /// <summary>
    /// Seconds an ability used meanwhile holds the change off.
    /// </summary>
    [SerializeField]
    private float _abilityTime = 1f;

    private float _remaining;

    public void Activate(Action onTypeChanged)
    {
        _remaining = _castTime;
        if (_animator != null)
        {
            _animator.SetTrigger("Cast");
        }
        StartCoroutine(Cast(onTypeChanged));
    }

    public void AddAbilityTime()
    {
        _remaining += _abilityTime;
    }

    private IEnumerator Cast(Action onTypeChanged)
    {
        while (_remaining > 0f)
        {
            _remaining -= Time.deltaTime;
            yield return null;
        }

        List<Enemy> changeable = _combatManager.AliveEnemies.FindAll(enemy => enemy.FormCount > 1);
        if (changeable.Count > 0)
        {
            changeable.PickElement().NextForm();
        }

        if (onTypeChanged != null)
        {
            onTypeChanged();
        }
    }
}
