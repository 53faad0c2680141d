using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A wave layout: the enemies each spawn slot may hold and what the wave costs of an encounter's budget.
/// </summary>
[CreateAssetMenu]
public class Formation : ScriptableObject
{
    #region Fields

    private static readonly List<Enemy> NoEnemies = new List<Enemy>();

    [SerializeField]
    private List<FormationSlot> _slots = new List<FormationSlot>();

    [SerializeField]
    private float _pointCost;

    #endregion

    #region Properties

    public float PointCost
    {
        get { return _pointCost; }
    }

    #endregion

    #region Functions

    /// <summary>
    /// The enemies the slot may hold; none for a slot past the formation's last one.
    /// </summary>
    public IList<Enemy> GetEnemies(int slot)
    {
        return slot < _slots.Count ? _slots[slot].Enemies : NoEnemies;
    }

    #endregion
}
