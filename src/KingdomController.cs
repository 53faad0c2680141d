using System;
using SyradexSword;
using UnityEngine;

/// <summary>
/// Runs a kingdom map scene. On start it lays out the tiles with the fog the map data remembers, puts the
/// player where the party is, with the fog cleared around, completes the story quest won there, and places
/// the quests around the player. It makes the towns and warp points of revealed tiles, walks the player to
/// towns and warps the party to other kingdoms.
/// </summary>
public class KingdomController : MonoBehaviour
{
    #region Fields

    [SerializeField]
    private Kingdom _kingdom;

    [SerializeField]
    private Grid _grid;

    [SerializeField]
    private CloudController _cloudController;

    [SerializeField]
    private QuestController _questController;

    [SerializeField]
    private MapPlayer _player;

    [SerializeField]
    private KingdomCamera _camera;

    [SerializeField]
    private MapTown _townPrefab;

    [SerializeField]
    private WarpTile _warpTilePrefab;

    /// <summary>
    /// The camera the town canvases are drawn for.
    /// </summary>
    [SerializeField]
    private Camera _canvasCamera;

    #endregion

    #region Properties

    public Kingdom Kingdom
    {
        get { return _kingdom; }
    }

    public Grid KingdomGrid
    {
        get { return _grid; }
    }

    public CloudController CloudController
    {
        get { return _cloudController; }
    }

    #endregion

    #region MonoBehaviour

    private void Start()
    {
        MapDataController map = MapDataController.Instance;
        MapTile[] tiles = _grid.GetComponentsInChildren<MapTile>(true);
        // The reveal flags are kept per tile in the order of the grid's children.
        int[] revealed = map.LoadGrid(_kingdom, tiles.Length);
        for (int i = 0; i < tiles.Length; i++)
        {
            tiles[i].Link(_grid);
            tiles[i].Initialize(this, i, revealed[i]);
            if (!tiles[i].IsRevealed())
            {
                _cloudController.CoverTile(tiles[i]);
            }
        }

        MapTile playerTile = FindPlayerTile();
        _player.SavePosition(playerTile);
        _camera.MoveCameraTo(playerTile.transform.position, true);
        ClearCloudsAt(playerTile);

        if (map.GetMapState() == EncounterResult.Succes && playerTile.IsActiveStoryQuest())
        {
            playerTile.StoryQuest.Complete();
            Player.Instance.StoryIndex++;
            _questController.OnStoryQuestComplete();
        }

        if (playerTile.IsTown())
        {
            OnReachedTown();
        }

        _questController.GenerateQuests(_grid, playerTile.index);
        _questController.FindNextStoryQuest();
    }

    #endregion

    #region Functions

    /// <summary>
    /// Takes the fog off the tile and the tiles around it, which is what the party sees where it stands.
    /// </summary>
    public void ClearCloudsAt(MapTile tile)
    {
        tile.RevealArea();
        foreach (MapTile neighbour in _grid.Neighbours(tile))
        {
            neighbour.RevealArea();
        }
    }

    public void CreateTown(MapTile tile, int id)
    {
        MapTown town = Instantiate(_townPrefab, tile.transform);
        town.transform.localPosition = Vector3.zero;
        town.Init(tile, id, tile.VillageName, this, _canvasCamera);
    }

    public void CreateWarpTile(MapTile tile, Kingdom kingdom)
    {
        WarpTile warpTile = Instantiate(_warpTilePrefab, tile.transform);
        warpTile.transform.localPosition = Vector3.zero;
        warpTile.Initialize(tile);
    }

    /// <summary>
    /// The quests make way while the player walks to the town; there the quests around it are placed.
    /// </summary>
    public void MovePlayerToTown(MapTile tile, Action onReached)
    {
        _questController.HideAllQuests();
        _camera.MoveCameraTo(tile.transform.position, false);
        _player.WalkToTile(tile, () =>
        {
            ClearCloudsAt(tile);
            if (onReached != null)
            {
                onReached();
            }
            _questController.GenerateQuests(_grid, tile.index);
            _questController.FindNextStoryQuest();
        });
    }

    /// <summary>
    /// The player is in the town on its tile: the town is the one a defeat returns to, it is open on the
    /// world map, the party heals up, and the town's canvas shows, with its buttons from the second town
    /// visited on.
    /// </summary>
    public void OnReachedTown()
    {
        MapTile tile = _player.CurrentTile;
        MapDataController map = MapDataController.Instance;
        map.LastVisitedTown = tile.index;
        map.AddTown(_kingdom, tile.GetTownId());
        Player.Instance.Party.Revive();

        MapTown town = tile.GetComponentInChildren<MapTown>();
        if (town != null)
        {
            town.ShowTownCanvas();
        }
        Player.Instance.VisitedFirstTown = true;
    }

    /// <summary>
    /// Opens the town in the other kingdom and takes the party there.
    /// </summary>
    public void WarpToKingdom(Kingdom kingdom, int townId)
    {
        MapDataController.Instance.AddTown(kingdom, townId);
        WorldLoader.Instance.LoadKingdom(kingdom, townId);
    }

    /// <summary>
    /// The town the party arrives at, else where it stood in this kingdom, else the town it last visited,
    /// else the kingdom's first town.
    /// </summary>
    private MapTile FindPlayerTile()
    {
        MapDataController map = MapDataController.Instance;
        MapTile tile = null;

        int arrivalTown = WorldLoader.Instance.FocusId;
        WorldLoader.Instance.ResetFocusId();
        if (arrivalTown != -1)
        {
            tile = FindTown(arrivalTown);
        }
        if (tile == null && map.LastVisitedKingdom == _kingdom)
        {
            tile = _grid.TileAt(map.PlayerCubePosition) ?? _grid.TileAt(map.LastVisitedTown);
        }
        return tile ?? FindTown(0);
    }

    private MapTile FindTown(int townId)
    {
        foreach (MapTile tile in _grid.Tiles.Values)
        {
            if (tile.IsTown() && tile.GetTownId() == townId)
            {
                return tile;
            }
        }
        return null;
    }

    #endregion
}
