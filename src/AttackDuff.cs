using UnityEngine;

/// <summary>
/// Changes the attack of the pawn it is on by a share of it: -0.5 halves it, 0.5 adds half.
/// </summary>
[CreateAssetMenu]
public class AttackDuff : Duff
{
    [SerializeField]
    private float _attackChange;

    public float AttackChange
    {
        get { return _attackChange; }
    }
}
