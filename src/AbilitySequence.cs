using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Aims and plays the active hero's ability. Primed, it marks the enemies the ability can hit; activated on
/// one of them, it plays the ability on it and calls back once the ability's time is over.
/// </summary>
public class AbilitySequence : MonoBehaviour
{
    [SerializeField]
    private CombatManager _combatManager;

    /// <summary>
    /// Seconds the hero takes up the ability's stance before it strikes.
    /// </summary>
    [SerializeField]
    private float _windUp = 0.5f;

    private bool _isPrimed;

    public void Prime()
    {
        _isPrimed = true;
        UpdateTargets();
    }

    public void RemovePrime()
    {
        _isPrimed = false;
        ShowTargets(false);
    }

    /// <summary>
    /// While primed, marks the enemies that can be hit now and unmarks the others.
    /// </summary>
    public void UpdateTargets()
    {
        if (_isPrimed)
        {
            ShowTargets(true);
        }
    }

    public void Activate(EncounterPawn target, Action onDone)
    {
        _isPrimed = false;
        ShowTargets(false);
        StartCoroutine(Play(_combatManager.ActiveHero, target, onDone));
    }

    private IEnumerator Play(EncounterHero hero, EncounterPawn target, Action onDone)
    {
        hero.SetAbilityState(true);
        yield return Yielders.Wait(_windUp);

        float duration = hero.TriggerAbility(_combatManager, target);
        yield return Yielders.Wait(duration);

        hero.SetAbilityState(false);
        if (onDone != null)
        {
            onDone();
        }
    }

    private void ShowTargets(bool value)
    {
        if (_combatManager.AliveEnemies == null)
        {
            return;
        }

        foreach (Enemy enemy in _combatManager.AliveEnemies)
        {
            enemy.ShowIndicator(value && enemy.IsAttackable);
        }
    }
}
