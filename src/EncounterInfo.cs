using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What an encounter is made of: the formations its waves come from and the tags of the swords it can drop.
/// </summary>
[CreateAssetMenu]
public class EncounterInfo : ScriptableObject
{
    #region Fields

    [SerializeField]
    private Formation[] _formations = new Formation[0];

    [SerializeField]
    private string[] _lootSwords = new string[0];

    #endregion

    #region Properties

    public IList<Formation> Formations
    {
        get { return _formations; }
    }

    public string[] LootSwords
    {
        get { return _lootSwords; }
    }

    #endregion
}
