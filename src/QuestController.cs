/*
 * Places, shows and removes quest markers around the player's position on the kingdom grid and
 * starts the chosen quest. GenerateQuests runs from a center tile. It keeps markers on
 * neighbouring tiles that already had one, hides those now out of reach and adds new ones. On the
 * first call it also scatters extra random quests over revealed land, and it saves the resulting
 * tile indices in MapDataController. A click on a QuestItem selects it, moves the camera, walks
 * the player there and opens a dialogue, after which AcceptQuest or AcceptStoryQuest loads the
 * encounter scene. Story quests also get a tracking indicator and an optional route line.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityTriangulation;

public class QuestController : MonoBehaviour
{
    [SerializeField] GameObject _easyQuestPrefab;
    [SerializeField] GameObject _mediumQuestPrefab;
    [SerializeField] GameObject _hardQuestPrefab;
    [SerializeField] GameObject _storyQuestPrefab;
    [SerializeField, AssetPath(typeof(GameObject))] string _portalPrefabLocation;

    [Space(10)]
    [SerializeField] DialogueController _dialoguePanel;
    [SerializeField] DialogueStoryController _dialogueStoryController;
    [SerializeField] DialogueRandomController _dialogueRandomController;
    [SerializeField] MapPlayer _player;
    [SerializeField] KingdomCamera _camera;
    [SerializeField] KingdomController _kingdomController;
    [SerializeField] ItemIndicator _storyQuestIndicator;
    [SerializeField] Transform _worldmap;
    [SerializeField] EncounterInfo _defaultEncounterInfo;
    [SerializeField] GameObject _routeObject;


    /// <summary>
    /// Created on the first GenerateQuests call and not rebuilt afterwards; null means scattered
    /// quests have not been placed yet.
    /// </summary>
    List<MapTile> _activeScatteredQuests;
    /// <summary>
    /// Candidate tiles for scattered quests, filled once by FindScatteredQuestsLocations.
    /// </summary>
    List<MapTile> _possibleScatteredQuests = new List<MapTile>();
    /// <summary>
    /// Tiles currently holding a regular quest marker near the player, mirrored into
    /// MapDataController.ActiveQuestTiles as cube indices.
    /// </summary>
    List<MapTile> _activeQuestTiles = new List<MapTile>();

    /// <summary>
    /// Set on the first quest click and blocks further clicks while it is set.
    /// </summary>
    QuestItem _selectedQuest;

    /// <summary>
    /// Share of candidate tiles that get a scattered quest; 20 candidates give 3 quests.
    /// </summary>
    float _scatterPercentage = 0.15f;

    public QuestInfo SelectedInfo { get; set; }
    

    public ItemIndicator StoryQuestIndicator { get { return _storyQuestIndicator; } }

    /// <summary>
    /// Plays the hide animation on each listed quest marker, closes the panel of a town the player
    /// stands on, and empties both the local and the saved lists.
    /// </summary>
    public void HideAllQuests() {
        for (int i = 0; i < _activeQuestTiles.Count; i++) {
            _activeQuestTiles[i].GetComponentInChildren<QuestItem>().DisableQuest();
        }

        if (_player.CurrentTile != null) {
            if (_player.CurrentTile.IsTown()) {
                _player.CurrentTile.GetComponentInChildren<MapTown>().HideTownCanvas();
            }
        }

        _activeQuestTiles.Clear();
        MapDataController.ActiveQuestTiles.Clear();
    }    

    public void GenerateQuests(Grid grid, CubeIndex center) {
        MapTile tile = grid.TileAt(center);
        if(tile.IsTown())
            _player.Show(false);

        // Get the neighbours
        var neighbours = GetQuestNeighbours(grid, center);
        // Get the active quests
        var activeQuests = MapDataController.ActiveQuestTiles;
        // Saved indices are turned back into tiles. The loop stops at the first index that has no
        // tile on this grid, so later entries are dropped.
        var activeQuestTiles = new List<MapTile>(activeQuests.Count);
        for (int i = 0; i < activeQuests.Count; i++) {
            var questTile = grid.TileAt(activeQuests[i]);
            if (questTile)
                activeQuestTiles.Add(questTile);
            else
                break;
        }

        _activeQuestTiles.Clear();
        var commonList = new List<MapTile>();
        // find common tiles
        for (int i = 0; i < neighbours.Count; i++) {
            if (activeQuestTiles.Contains(neighbours[i])) {
                commonList.Add(neighbours[i]);
            }
        }

        // deactivate all quests, which are not in the common list
        for (int i = 0; i < activeQuestTiles.Count; i++) {
            if (activeQuestTiles[i].IsActiveStoryQuest())
                continue;

            if (commonList.Contains(activeQuestTiles[i])) {
                // reactivate quest
                CreateQuest(activeQuestTiles[i], QuestState.Stay);
                _activeQuestTiles.Add(activeQuestTiles[i]);
            } else {
                // hide quest
                CreateQuest(activeQuestTiles[i], QuestState.Hide);
            }
        }

        // get all tiles which do not have an active quest but are in the neighbours
        var questActivate = new List<MapTile>();
        // New tiles are neighbours that had no saved quest and can take one.
        for (int i = 0; i < neighbours.Count; i++) {
            if (commonList.Contains(neighbours[i]) == false && neighbours[i].CanPlaceQuest()) {
                questActivate.Add(neighbours[i]);
            }            
        }

        // activate the quest of those tiles
        for (int i = 0; i < questActivate.Count; i++) {
            if (questActivate[i].IsActiveStoryQuest())
                continue; // will be handled seperately

            if(questActivate[i].IsWarpTile() == false)
               CreateQuest(questActivate[i], QuestState.Show); // warp handles this on its own

            _activeQuestTiles.Add(questActivate[i]);
        }  

        // Scattered quests are placed once. For example, 7 candidates give RoundToInt(1.05) = 1
        // quest. Picks repeat until a tile not yet chosen comes up, which ends because the count
        // never exceeds the number of candidates. These tiles are not added to _activeQuestTiles,
        // so they are not saved.
        if(_activeScatteredQuests == null) {
            FindScatteredQuestsLocations();
            int count = Mathf.RoundToInt(_scatterPercentage * _possibleScatteredQuests.Count);
            _activeScatteredQuests = new List<MapTile>(count);

            for (int i = 0; i < count; i++) {
                MapTile scatteredTile = _possibleScatteredQuests.PickElement();
                while (_activeScatteredQuests.Contains(scatteredTile)) {
                    scatteredTile = _possibleScatteredQuests.PickElement();
                }
                _activeScatteredQuests.Add(scatteredTile);
                CreateQuest(scatteredTile, QuestState.Show);
            }
        }

        // The saved list is rebuilt from scratch so it matches exactly the markers kept or created
        // above.
        MapDataController.ActiveQuestTiles.Clear();
        for (int i = 0; i < _activeQuestTiles.Count; i++) {
            MapDataController.ActiveQuestTiles.Add(_activeQuestTiles[i].index);
        }
    }    

    /// <summary>
    /// Ignored while another quest is selected. When the camera move ends it runs BeginRandomQuest,
    /// which walks the player to the tile.
    /// </summary>
    public void OnQuestItemClick(QuestItem quest, QuestInfo info) {
        if (_selectedQuest != null)
            return;

        _selectedQuest = quest;
        SelectedInfo = info;

        if (_player.CurrentTile != null) {
            if (_player.CurrentTile.IsTown()) {
                _player.CurrentTile.GetComponentInChildren<MapTown>().HideTownCanvas();
            }
        }


        _camera.MoveCameraTo(quest.transform.position, false, BeginRandomQuest);
    }

    public void OnStoryQuestItemClick(QuestItem quest) {
        if (_selectedQuest != null)
            return;

        _selectedQuest = quest;

        if(_player.CurrentTile != null) {
            if(_player.CurrentTile.IsTown()) {
                _player.CurrentTile.GetComponentInChildren<MapTown>().HideTownCanvas();
            }
        }

        _camera.MoveCameraTo(quest.transform.position, false, BeginStoryQuest);
    }

    /// <summary>
    /// EncounterManager's static fields carry the quest into the Encounter scene, which loads 0.3
    /// seconds later.
    /// </summary>
    public void AcceptQuest() {
        if (SelectedInfo != null) {
            EncounterManager.QuestDifficulty = SelectedInfo.Difficulty;
            EncounterManager.EncounterInfo = SelectedInfo.Info;

            StartCoroutine(WaitAndDo(0.3f, () => {
                SyradexSword.SceneLoader.Instance.LoadScene("Encounter", true, true);
            }));
        } else {
            Debug.LogError("There is no selected quest found");
        }
    }

    /// <summary>
    /// Needs a story quest selected by OnStoryQuestItemClick; the encounter info comes from the
    /// story quest itself.
    /// </summary>
    public void AcceptStoryQuest() {
        EncounterManager.StoryQuest = _selectedQuest.StoryQuest;
        EncounterManager.EncounterInfo = EncounterManager.StoryQuest.EncounterInfo;
        StartCoroutine(WaitAndDo(0.3f, () => {
            SyradexSword.SceneLoader.Instance.LoadScene("Encounter", true, true);
        }));
    }

    public void OnStoryQuestComplete() {
        SetRoute(FindStoryQuestTile());
    }

    /// <summary>
    /// The indicator's flag is true when the tile is revealed or already holds a regular marker.
    /// Unless the player already stands on the tile, any old marker there is hidden and a fresh
    /// story marker is shown. Warp tiles get only the indicator, because CreateQuest skips them.
    /// </summary>
    public void FindNextStoryQuest() {
        MapTile storyQuestTile = FindStoryQuestTile();
        if (storyQuestTile == null)
            return;

        SetStoryIndicatorTarget(storyQuestTile, !_activeQuestTiles.Contains(storyQuestTile));

        if (!MapDataController.Instance.PlayerCubePosition.Equals(storyQuestTile.index)) {

            if (_activeQuestTiles.Contains(storyQuestTile))
                storyQuestTile.GetComponentInChildren<QuestItem>().DisableQuest();

            CreateQuest(storyQuestTile, QuestState.Show);
        }        
    }

    /// <summary>
    /// Search order: the first active story quest tile found in the grid dictionary, else a warp
    /// tile leading to the kingdom of the current story step, else a warp tile to Rhyboflaven, else
    /// null.
    /// </summary>
    public MapTile FindStoryQuestTile() {
        List<MapTile> warpTiles = new List<MapTile>();

        var tiles = _kingdomController.KingdomGrid.Tiles;
        foreach (var item in tiles) {
            if (item.Value.IsActiveStoryQuest())
                return item.Value;

            if (item.Value.IsWarpTile())
                warpTiles.Add(item.Value);
        }

        Kingdom activeKingdom = GetActiveStoryQuestKingdom();
        for (int i = 0; i < warpTiles.Count; i++) {
            if(warpTiles[i].WarpKingdom == activeKingdom)
                return warpTiles[i];
        }

        for (int i = 0; i < warpTiles.Count; i++) {
            if (warpTiles[i].WarpKingdom == Kingdom.Rhyboflaven)
                return warpTiles[i];
        }

        return null;
    }

    /// <summary>
    /// Maps the player's story index to a kingdom. Below 5 and exactly 16 give Rhyboflaven, 5-10
    /// give DinosaurKingdom, 11-15 Transylbria, 17-20 BarrenFaceland, and 21 or more KeelhaulCove.
    /// Index 16 is caught by the first test, before the Transylbria range.
    /// </summary>
    Kingdom GetActiveStoryQuestKingdom() {
        int storyIndex = SyradexSword.Player.Instance.StoryIndex;

        if (storyIndex < 5 || storyIndex == 16)
            return Kingdom.Rhyboflaven;
        if (storyIndex < 11)
            return Kingdom.DinosaurKingdom;
        if (storyIndex < 16)
            return Kingdom.Transylbria;
        if (storyIndex < 21)
            return Kingdom.BarrenFaceland;

        return Kingdom.KeelhaulCove;
    }

    /// <summary>
    /// Builds the candidate list only once. Candidates are revealed plain quest tiles not revealed
    /// from the start, minus tiles next to a revealed town, the player's tile and every tile within
    /// two steps of it.
    /// </summary>
    void FindScatteredQuestsLocations() {
        if (_possibleScatteredQuests.Count > 0)
            return;

        Dictionary<CubeIndex, MapTile> tiles = _kingdomController.KingdomGrid.Tiles;
        var townsTiles = new List<MapTile>();

        foreach (var item in tiles) {
            if (item.Value.IsRevealed()) {
                if(item.Value.IsTown())
                    townsTiles.Add(item.Value);
                else if(item.Value.CanSpawnScattered())
                    _possibleScatteredQuests.Add(item.Value);
            }
        }

        for (int i = 0; i < townsTiles.Count; i++) {
            var neighbours = _kingdomController.KingdomGrid.Neighbours(townsTiles[i]);
            for (int j = 0; j < neighbours.Count; j++) {
                if (_possibleScatteredQuests.Contains(neighbours[j]))
                    _possibleScatteredQuests.Remove(neighbours[j]);
            }
        }

        MapTile tile = _kingdomController.KingdomGrid.TileAt(MapDataController.Instance.PlayerCubePosition);
        if (_possibleScatteredQuests.Contains(tile))
            _possibleScatteredQuests.Remove(tile);

        var rangedTiles = _kingdomController.KingdomGrid.TilesInRange(tile, 2);
        for (int i = 0; i < rangedTiles.Count; i++) {
            if (_possibleScatteredQuests.Contains(rangedTiles[i]))
                _possibleScatteredQuests.Remove(rangedTiles[i]);
        }               
    }

    /// <summary>
    /// Draws a route line only once the tutorial index is past 2; a missing path is only logged.
    /// </summary>
    public void SetRoute(MapTile target) {
        if (SyradexSword.Player.Instance.TutorialIndex > 2) {
            var route = _player.VisualizePath(target);
            if (route != null) {
                TreasureLine.DrawLine(route);
            } else {
                Debug.Log("did not find a path.");
            }
        } 
    }

    /// <summary>
    /// The stored story position is relative to the world map, with x and z divided by its scale
    /// and y left unscaled. A tile at (10,0,4) with the map at (2,0,0) and scale 2 gives (4,0,2).
    /// </summary>
    void SetStoryIndicatorTarget(MapTile tile, bool showMarkerOnSpot) {
        _storyQuestIndicator.ChangeTrackingTarget(tile.transform, tile.IsRevealed() || !showMarkerOnSpot);
        Vector3 worldPosition = tile.transform.position - _worldmap.position;
        worldPosition.x /= _worldmap.localScale.x;
        worldPosition.z /= _worldmap.localScale.z;
        MapDataController.Instance.StoryQuestPosition = worldPosition;
    }

    /// <summary>
    /// Copies the neighbour list so entries can be removed while the original is iterated.
    /// </summary>
    List<MapTile> GetQuestNeighbours(Grid grid, CubeIndex center) {
        var neighbours = grid.Neighbours(center);
        var finalNeighbours = new List<MapTile>(neighbours);
        for (int i = 0; i < neighbours.Count; i++) {
            if (!neighbours[i].CanPlaceQuest())
                finalNeighbours.Remove(neighbours[i]);
        }

        return finalNeighbours;
    }    

    /// <summary>
    /// Warp tiles and unrevealed tiles get no marker. Active story quests with index 25 or higher
    /// use the portal prefab loaded from Resources. If no path is set, an error is logged and the
    /// story prefab is used. Other tiles get a prefab by difficulty.
    /// </summary>
    void CreateQuest(MapTile tile, QuestState questState) {
        if (tile.IsWarpTile())
            return;

        bool isStoryQuest = tile.IsActiveStoryQuest();
        GameObject prefab = _storyQuestPrefab;
        if (isStoryQuest && tile.StoryQuestIndex >= 25) {
            if(!string.IsNullOrEmpty(_portalPrefabLocation) ) {
                prefab = Resources.Load<GameObject>(_portalPrefabLocation);
            } else {
                Debug.LogError("The prefab of the portal has no location to load from");
            }           
        }

        QuestInfo info = GetQuestInfo(tile);

        if (tile.IsRevealed()) {
            GameObject newQuest = (isStoryQuest) ? Instantiate(prefab) : CreateQuestObject(info.Difficulty);
            newQuest.transform.SetParent(tile.transform, true);
            newQuest.transform.localPosition = Vector3.zero;
            if(newQuest.GetComponent<QuestItem>()) {
                newQuest.GetComponent<QuestItem>().ActivateQuest(this, tile, info, questState, (isStoryQuest) ? tile.StoryQuestIndex : -1);
            }            
        }        
    }

    /// <summary>
    /// Any difficulty other than Easy or Medium gets the hard prefab.
    /// </summary>
    GameObject CreateQuestObject(QuestDifficulty difficulty) {
        if (difficulty == QuestDifficulty.Easy)
            return Instantiate(_easyQuestPrefab);
        if (difficulty == QuestDifficulty.Medium)
            return Instantiate(_mediumQuestPrefab);

        return Instantiate(_hardQuestPrefab);
    }

    void BeginRandomQuest() {
        _storyQuestIndicator.ChangeTrackingTarget(null, false);
        _player.WalkToTile(_kingdomController.KingdomGrid.TileAt(_selectedQuest.Index), StartRandomDialogue);
    }

    void BeginStoryQuest() {
        _storyQuestIndicator.ChangeTrackingTarget(null, false);
        _player.WalkToTile(_kingdomController.KingdomGrid.TileAt(_selectedQuest.Index), StartStoryDialogue);
    }

    /// <summary>
    /// Hides every marker in _activeQuestTiles before the dialogue begins.
    /// </summary>
    void StartRandomDialogue() {
        for (int i = 0; i < _activeQuestTiles.Count; i++) {
            _activeQuestTiles[i].GetComponentInChildren<QuestItem>().DisableQuest();
        }
        _dialogueRandomController.BeginDialogue();
    }

    void StartStoryDialogue() {
        for (int i = 0; i < _activeQuestTiles.Count; i++) {
            _activeQuestTiles[i].GetComponentInChildren<QuestItem>().DisableQuest();
        }
        _dialogueStoryController.BeginDialogue(_selectedQuest.StoryQuest);
    }

    /// <summary>
    /// Only the difficulty varies per tile; every quest shares the default encounter info.
    /// </summary>
    QuestInfo GetQuestInfo(MapTile maptile) {
        return new QuestInfo() {
            Difficulty = maptile.Difficulty,
            Info = _defaultEncounterInfo
        };
    }

    IEnumerator WaitAndDo(float duration, System.Action callback) {
        yield return new WaitForSeconds(duration);
        if (callback != null)
            callback();
    }

}
