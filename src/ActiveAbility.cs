using UnityEngine;

/// <summary>
/// A sword's ability: one strike on each target in the sword's element at a multiple of its attack. The
/// hero is busy with it for the returned number of seconds.
/// </summary>
[CreateAssetMenu]
public class ActiveAbility : ScriptableObject
{
    private const float AnimationSpeed = 1f;

    [SerializeField]
    private float _attackMultiplier = 3f;

    [SerializeField]
    private float _duration = 1f;

    public float Execute(CombatManager combatManager, EncounterHero hero, EncounterPawn[] targets)
    {
        SyradexSword.Sword sword = hero.Sword.Sword;
        for (int i = 0; i < targets.Length; i++)
        {
            combatManager.Attack(hero, sword.ElementType, sword.Attack * _attackMultiplier, targets[i]);
            hero.PlayAttackVisual(targets[i], AnimationSpeed);
        }

        return _duration;
    }
}
