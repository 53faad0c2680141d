using UnityEngine;

/// <summary>
/// An enraged pawn hits harder by a share of its attack, 0.5 adding half.
/// </summary>
[CreateAssetMenu]
public class EnrageDuff : Duff
{
    [SerializeField]
    private float _attackChange;

    public float AttackChange
    {
        get { return _attackChange; }
    }
}
