using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A hex grid of map tiles, the tiles under it found by their cube coordinates. Each tile has six
/// neighbours, one a step along each cube axis pair.
/// </summary>
public class Grid : MonoBehaviour
{
    #region Fields

    private static readonly CubeIndex[] Directions =
    {
        new CubeIndex(1, -1, 0), new CubeIndex(1, 0, -1), new CubeIndex(0, 1, -1),
        new CubeIndex(-1, 1, 0), new CubeIndex(-1, 0, 1), new CubeIndex(0, -1, 1)
    };

    private Dictionary<CubeIndex, MapTile> _tiles;

    #endregion

    #region Properties

    public Dictionary<CubeIndex, MapTile> Tiles
    {
        get
        {
            if (_tiles == null)
            {
                _tiles = new Dictionary<CubeIndex, MapTile>();
                foreach (MapTile tile in GetComponentsInChildren<MapTile>(true))
                {
                    _tiles[tile.index] = tile;
                }
            }
            return _tiles;
        }
    }

    #endregion

    #region Functions

    /// <summary>
    /// The tile at the coordinates; null where the grid has none.
    /// </summary>
    public MapTile TileAt(CubeIndex index)
    {
        MapTile tile;
        return Tiles.TryGetValue(index, out tile) ? tile : null;
    }

    public List<MapTile> Neighbours(MapTile tile)
    {
        return Neighbours(tile.index);
    }

    public List<MapTile> Neighbours(CubeIndex index)
    {
        List<MapTile> neighbours = new List<MapTile>(Directions.Length);
        foreach (CubeIndex direction in Directions)
        {
            MapTile tile = TileAt(new CubeIndex(index.x + direction.x, index.y + direction.y, index.z + direction.z));
            if (tile != null)
            {
                neighbours.Add(tile);
            }
        }
        return neighbours;
    }

    /// <summary>
    /// The tiles at most range steps from the center, the center included.
    /// </summary>
    public List<MapTile> TilesInRange(MapTile center, int range)
    {
        List<MapTile> tiles = new List<MapTile>();
        for (int dx = -range; dx <= range; dx++)
        {
            for (int dy = Mathf.Max(-range, -dx - range); dy <= Mathf.Min(range, -dx + range); dy++)
            {
                MapTile tile = TileAt(new CubeIndex(center.index.x + dx, center.index.y + dy, center.index.z - dx - dy));
                if (tile != null)
                {
                    tiles.Add(tile);
                }
            }
        }
        return tiles;
    }

    #endregion
}
