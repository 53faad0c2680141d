using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The party's figure on the kingdom map. It stands on a tile, walks to another along the shortest way over
/// walkable tiles, and keeps where it stands in the map data, on the kingdom map and on the world map.
/// </summary>
public class MapPlayer : MonoBehaviour
{
    #region Fields

    [SerializeField]
    private KingdomController _kingdomController;

    [SerializeField]
    private GameObject _graphic;

    /// <summary>
    /// The figure's animators, which walk while it moves.
    /// </summary>
    [SerializeField]
    private Animator[] _moveAnimators = new Animator[0];

    /// <summary>
    /// The kingdom's place on the world map, which the world-map position is measured from.
    /// </summary>
    [SerializeField]
    private Transform _worldmap;

    /// <summary>
    /// Units a second.
    /// </summary>
    [SerializeField]
    private float _walkSpeed = 3f;

    #endregion

    #region Properties

    public MapTile CurrentTile { get; private set; }

    #endregion

    #region Functions

    public void Show(bool value)
    {
        _graphic.SetActive(value);
    }

    /// <summary>
    /// Sets the figure walking, or standing still.
    /// </summary>
    public void MoveAnimators(bool value)
    {
        for (int i = 0; i < _moveAnimators.Length; i++)
        {
            _moveAnimators[i].SetBool("Move", value);
        }
    }

    /// <summary>
    /// Stands on the tile and keeps it as the player's position, with its place on the world map, unscaled
    /// on x and z as the story quest's is.
    /// </summary>
    public void SavePosition(MapTile tile)
    {
        CurrentTile = tile;
        transform.position = tile.transform.position;

        Vector3 worldPosition = tile.transform.position - _worldmap.position;
        worldPosition.x /= _worldmap.localScale.x;
        worldPosition.z /= _worldmap.localScale.z;
        MapDataController.Instance.SetPlayerPosition(_kingdomController.Kingdom, tile.index, worldPosition);
    }

    /// <summary>
    /// The points of the way from the current tile to the target; null when no walkable way leads there.
    /// </summary>
    public List<Vector3> VisualizePath(MapTile target)
    {
        List<MapTile> path = FindPath(target);
        return path == null ? null : path.ConvertAll(tile => tile.transform.position);
    }

    /// <summary>
    /// Walks the way to the tile, straight there when none leads, then stands on it and calls back; the
    /// figure shows while it walks, also out of a town.
    /// </summary>
    public void WalkToTile(MapTile tile, Action onReached)
    {
        StopAllCoroutines();
        Show(true);
        List<MapTile> path = FindPath(tile) ?? new List<MapTile> { tile };
        StartCoroutine(Walk(path, onReached));
    }

    private IEnumerator Walk(List<MapTile> path, Action onReached)
    {
        foreach (MapTile step in path)
        {
            Vector3 target = step.transform.position;
            while (transform.position != target)
            {
                transform.position = Vector3.MoveTowards(transform.position, target, _walkSpeed * Time.deltaTime);
                yield return null;
            }
        }

        SavePosition(path[path.Count - 1]);
        if (onReached != null)
        {
            onReached();
        }
    }

    /// <summary>
    /// The tiles from the current one to the target, both included, found breadth first over walkable
    /// tiles; the target itself may be any tile.
    /// </summary>
    private List<MapTile> FindPath(MapTile target)
    {
        if (CurrentTile == null || target == null)
        {
            return null;
        }

        Grid grid = _kingdomController.KingdomGrid;
        Dictionary<MapTile, MapTile> cameFrom = new Dictionary<MapTile, MapTile> { { CurrentTile, null } };
        Queue<MapTile> open = new Queue<MapTile>();
        open.Enqueue(CurrentTile);

        while (open.Count > 0)
        {
            MapTile tile = open.Dequeue();
            if (tile == target)
            {
                List<MapTile> path = new List<MapTile>();
                for (MapTile step = target; step != null; step = cameFrom[step])
                {
                    path.Insert(0, step);
                }
                return path;
            }

            foreach (MapTile neighbour in grid.Neighbours(tile))
            {
                if (!cameFrom.ContainsKey(neighbour) && (neighbour.IsWalkable() || neighbour == target))
                {
                    cameFrom[neighbour] = tile;
                    open.Enqueue(neighbour);
                }
            }
        }

        return null;
    }

    #endregion
}
