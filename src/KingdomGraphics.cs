/*
 * Holds serialized tile graphic choices. Each TileOption pairs a GraphicState with prefab lists
 * for walkable and non-walkable tiles, and TileOptions exposes the list.
 */
using System.Collections.Generic;
using UnityEngine;
using SVGImporter;

public class KingdomGraphics : MonoBehaviour
{
    [SerializeField]
    private GameObject _town;
    
    [SerializeField, HideInInspector]
    private Transform _grid;
    
    [SerializeField]
    private List<TileOption> _tileOptions = new List<TileOption>();
    /// <summary>
    /// The setter replaces the whole list reference.
    /// </summary>
    public List<TileOption> TileOptions { get { return _tileOptions; } set { _tileOptions = value; } }
}

[System.Serializable]
public class TileOption
{
    public GraphicState GraphicState;
    public List<GameObject> PrefabsWalkable = new List<GameObject>();
    public List<GameObject> PrefabsNonWalkable = new List<GameObject>();
    public bool IsFolded;
}
