/*
 * Holds one hex map tile's role (quest, story quest, town, warp or blocked), its fog cloud and
 * whether it has been revealed. A KingdomController hands itself over in Initialize, which must
 * run before RevealArea, Warp or FillTile because they call back into it. Revealing fills the tile
 * with a town or warp object through the controller, records the reveal in MapDataController under
 * the tile's child index, and fades out the cloud. The quest and town code reads the tile's flags
 * to decide where quest markers may go.
 */
using SVGImporter;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum TileState
{
    Quest,
    NotWalkable,
    Town,
    WarpTile,
    StoryQuest
}

public class MapTile : Tile
{
    [SerializeField, HideInInspector]
    Grid _grid;
    [SerializeField] TileState _state;
    [SerializeField] int _storyQuestId;
    [SerializeField] int _townId;
    [SerializeField] QuestDifficulty _questDifficulty;
    [SerializeField] string _villageName = "[village_name_1_1]";
    [SerializeField] StoryQuest _storyQuest;
    [SerializeField] int _storyQuestIndex = -1;
    [SerializeField] Kingdom _warpKingdom;
    [SerializeField] int _warpTown;
    [SerializeField] bool _startRevealed;
    [SerializeField] GameObject _graphic;

    int _childIndex;
    bool _isRevealed;
    GameObject _cloud;
    KingdomController _kingdom;
    
    public QuestDifficulty Difficulty { get { return _questDifficulty; } }
    public int StoryQuestIndex { get { return _storyQuestIndex; } }
    public StoryQuest StoryQuest { get { return _storyQuest; } }
    public Kingdom WarpKingdom { get { return _warpKingdom; } }
    public string VillageName { get { return _villageName; } }

    public void Link(Grid grid) {
        this._grid = grid;
    }

    /// <summary>
    /// isRevealed is a saved flag where only 1 counts as revealed. Tiles set to start revealed are
    /// revealed whatever it holds. A revealed tile is filled and saved again on each call.
    /// </summary>
    public void Initialize(KingdomController controller, int childIndex, int isRevealed) {
        _kingdom = controller;
        _isRevealed = _startRevealed || isRevealed == 1;
        _childIndex = childIndex;

        if(_isRevealed)
            FillTile();
    }

    public void AddCloud(GameObject cloud) {
        _cloud = cloud;
        _cloud.transform.position = transform.position;
        // Draw order grows with index.y and shrinks with index.x, so index (2,1) gives 77 + 1 - 2
        // = 76.
        _cloud.GetComponentInChildren<SVGRenderer>().sortingOrder = 77 + index.y - index.x;
        _cloud.SetActive(true);
    }

    public GameObject RemoveCloud() {
        var result = _cloud;
        _cloud = null;
        return result;
    }

    /// <summary>
    /// Scattered quests only go on plain quest tiles that were not revealed from the start.
    /// </summary>
    public bool CanSpawnScattered() {
        return IsQuest() && !_startRevealed;
    }

    public bool HasCloud() {
        return _cloud != null;
    }
    public bool IsQuest() {
        return _state == TileState.Quest;
    }
    /// <summary>
    /// A story quest tile is active only while the player's story index equals the index set on
    /// this tile.
    /// </summary>
    public bool IsActiveStoryQuest() {
        return _state == TileState.StoryQuest && SyradexSword.Player.Instance.StoryIndex == _storyQuestIndex;
    }
    public bool IsTown() {
        return _state == TileState.Town;
    }
    public bool IsRevealed() {
        return _isRevealed;
    }
    /// <summary>
    /// True for Quest and StoryQuest tiles. Towns, warp tiles and blocked tiles take no quest
    /// marker.
    /// </summary>
    public bool CanPlaceQuest() {
        if (IsWarpTile())
            return false;
        return !IsTown() && !(_state == TileState.NotWalkable);
    }
    public int GetTownId() {
        return _townId;
    }
    public bool IsWalkable() {
        return !(_state == TileState.NotWalkable); 
    }
    public bool IsWarpTile() {
        return _state == TileState.WarpTile;
    }

    /// <summary>
    /// A second call returns at once. The cloud update is forced after the reveal is saved, and the
    /// cloud object fetched by name is parented to this tile and faded out over a few frames.
    /// </summary>
    public void RevealArea() {
        if (_isRevealed)
            return;

        _isRevealed = true;
        FillTile();

        _kingdom.CloudController.ForceUpdate();

        if (_cloud != null) {
            string cloudName = _cloud.name;
            var cloudObj = CloudController.Instance.GetCloud(cloudName);
            cloudObj.transform.position = transform.position;
            cloudObj.transform.SetParent(transform);
            StartCoroutine(DestroyCloud(cloudObj));
        }
    }

    public void Warp() {
        if (IsWarpTile()) {
            _kingdom.WarpToKingdom(_warpKingdom, _warpTown);
            SyradexSword.Player.Instance.Party.Revive();
        }
    }

    void FillTile() {
        if (!_isRevealed) {
            return;
        }
        if (_state == TileState.Town) {
            _kingdom.CreateTown(this, _townId);
        }
        if (_state == TileState.WarpTile) {
            _kingdom.CreateWarpTile(this, WarpKingdom);
        }
        SaveTile();
    }

    void SaveTile() {
        MapDataController.Instance.RevealTile(_kingdom.Kingdom, _childIndex);
    }

    /// <summary>
    /// The timer starts at a random 0.7 to 1 and drops three times as fast as real time, so a cloud
    /// fades in about 0.23 to 0.33 seconds. Alpha follows the remaining time, and the object is
    /// destroyed when the timer runs out.
    /// </summary>
    IEnumerator DestroyCloud(GameObject cloud) {
        var cloudsSprites = cloud.GetComponentsInChildren<SVGRenderer>();
        float timer = Random.Range(0.7f, 1f);
        Color color = Color.white;

        while (timer > 0) {
            for (int i = 0; i < cloudsSprites.Length; i++) {
                cloudsSprites[i].color = color;
            }

            timer -= Time.deltaTime * 3.0f;
            color.a = timer;
            yield return null;
        }
        Destroy(cloud);
    }
}
