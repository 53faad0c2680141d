/*
 * Holds the world map state for the running game and reads and writes it through an archive. Per
 * kingdom it keeps a list of found town ids and a tile reveal grid, each an int array stored under
 * a key made from the kingdom name. It also keeps the player's position, the last town and
 * kingdom, the story quest position and a win streak. Encounter results come in through
 * SetEncounterResult and are read once through GetMapState. The dictionaries must be built by
 * InitializeDictionaries before any lookup, so Awake, Load and LoadGrid all call it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SyradexSword;
using UnityEngine;

public class MapDataController : MonoBehaviour, IArchivable
{
    /// <summary>
    /// Set by the first instance to wake; any later instance still runs but is not reachable here.
    /// </summary>
    static public MapDataController Instance { get; private set; }
    /// <summary>
    /// Static shortcut through Instance, so it throws if no instance is awake.
    /// </summary>
    static public List<CubeIndex> ActiveQuestTiles
    {
        get { return Instance._activeQuestTiles; }
        set { Instance._activeQuestTiles = value; }
    }
    public CubeIndex PlayerCubePosition { get; set; }
    public Vector3 PlayerWorldPosition { get; private set; }
    public CubeIndex LastVisitedTown
    {
        get { return _lastVisitedTown; }
        set { _lastVisitedTown = value; }
    }

    public Kingdom LastVisitedKingdom
    {
        get { return _lastVisitedKingdom; }
    }

    public Vector3 StoryQuestPosition { get; set; }

    List<CubeIndex> _activeQuestTiles = new List<CubeIndex>(5);
    /// <summary>
    /// Keys look like "&lt;Kingdom&gt;RevealData" and "&lt;Kingdom&gt;TownData". These arrays are
    /// the same ones stored by Save.
    /// </summary>
    Dictionary<string, int[]> _kingdomTiles;
    Dictionary<string, int[]> _kingdomTowns;
    /// <summary>
    /// Makes InitializeDictionaries run once; Reset clears it to force a fresh build.
    /// </summary>
    bool _hasInitializeDictionaries;

    CubeIndex _lastVisitedTown;
    Kingdom _lastVisitedKingdom;

    /// <summary>
    /// Last encounter result, waiting to be taken by GetMapState.
    /// </summary>
    EncounterResult _mapState;

    string[] _townData;
    string[] _tileData;

    int _encounterStreak;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        InitializeDictionaries();
    }

    void OnDestroy()
    {
        // Only the instance Awake kept clears it; a later one going leaves the first in place.
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// Clearing the flag first makes InitializeDictionaries replace both dictionaries, which drops
    /// all found towns and revealed tiles. The encounter streak is left as it was.
    /// </summary>
    public void Reset(bool prestige = true)
    {
        _hasInitializeDictionaries = false;
        InitializeDictionaries();
        _lastVisitedKingdom = Kingdom.Rhyboflaven;
        _lastVisitedTown = new CubeIndex(18, -1, -17);
        PlayerWorldPosition = Vector3.zero;
        PlayerCubePosition = new CubeIndex();
        StoryQuestPosition = new Vector3(17.1f, 0, 14.02961f);
        ActiveQuestTiles.Clear();
    }

    public void Load(Archive archive)
    {
        // Builds the key lists first, since both loops below read them.
        InitializeDictionaries();

        for (int q = 0; q < _townData.Length; q++)
        {
            // Each saved string becomes one array element per character, through StringToIntArray.
            _kingdomTowns[_townData[q]] = StringToIntArray(archive.LoadStr(_townData[q]));
        }

        for (int q = 0; q < _tileData.Length; q++)
        {
            _kingdomTiles[_tileData[q]] = StringToIntArray(archive.LoadStr(_tileData[q]));
        }

        // The kingdom is stored as its int value, matching Save.
        _lastVisitedKingdom = (Kingdom)archive.LoadInt("_lastVisitedKingdom");
        _lastVisitedTown = StringToCubeIndex(archive.LoadStr("LastVisitedTown"));
        PlayerWorldPosition = StringToVector3(archive.LoadStr("PlayerWorldPosition"));
        PlayerCubePosition = StringToCubeIndex(archive.LoadStr("PlayerCubePosition"));
        StoryQuestPosition = StringToVector3(archive.LoadStr("StoryQuestPosition"));
        _encounterStreak = archive.LoadInt("_encounterStreak");
    }

    /// <summary>
    /// Writes the same keys Load reads, in the same order. The indexers need every key present,
    /// which InitializeDictionaries ensures.
    /// </summary>
    public void Save(Archive archive)
    {
        for (int q = 0; q < _townData.Length; q++)
        {
            archive.Save(_townData[q], IntArrayToString(_kingdomTowns[_townData[q]]));
        }

        for (int q = 0; q < _tileData.Length; q++)
        {
            archive.Save(_tileData[q], IntArrayToString(_kingdomTiles[_tileData[q]]));
        }

        archive.Save("_lastVisitedKingdom", (int)_lastVisitedKingdom);
        archive.Save("LastVisitedTown", CubeIndexToString(LastVisitedTown));
        archive.Save("PlayerWorldPosition", Vector3ToString(PlayerWorldPosition));
        archive.Save("PlayerCubePosition", CubeIndexToString(PlayerCubePosition));
        archive.Save("StoryQuestPosition", Vector3ToString(StoryQuestPosition));
        archive.Save("_encounterStreak", _encounterStreak);
    }

    public void AddTown(Kingdom kingdom, int townId)
    {
        // A town id already in the list is ignored, so ids stay unique.
        if (HasTown(kingdom, townId))
            return;

        var key = string.Format("{0}TownData", kingdom.ToString());
        var towns = _kingdomTowns[key];
        // The array grows by one and is copied: [0, 3] plus town 5 gives [0, 3, 5]. The indexer
        // throws for a kingdom not in the dictionary, unlike HasTown.
        var newArray = new int[towns.Length + 1];
        for (int q = 0; q < towns.Length; q++)
        {
            newArray[q] = towns[q];
        }

        newArray[newArray.Length - 1] = townId;

        _kingdomTowns[key] = newArray;
    }

    public bool HasTown(Kingdom kingdom, int townId)
    {
        var key = string.Format("{0}TownData", kingdom.ToString());
        if (!_kingdomTowns.ContainsKey(key))
            return false;

        var towns = _kingdomTowns[key];

        return towns.Any(i => i == townId);
    }

    public bool HasKingdom(Kingdom kingdom)
    {
        string key = string.Format("{0}RevealData", kingdom.ToString());
        // Counts array length, not revealed tiles, so a grid built by LoadGrid or loaded with more
        // than 10 cells is enough.
        return _kingdomTiles[key].Length > 10;
    }

    public bool IsSamePosition(Kingdom kingdom, CubeIndex cubePosition)
    {
        // Both the kingdom and the cube position must match.
        if (kingdom != _lastVisitedKingdom)
            return false;

        return PlayerCubePosition.Equals(cubePosition);
    }

    public void SetEncounterResult(EncounterResult result)
    {
        _mapState = result;

        if (result == EncounterResult.Fail)
        {
            PlayerCubePosition = LastVisitedTown;
            Player.Instance.Party.Revive();
            // On a loss the budget drops by 5 but not below its minimum: with budget 12 and
            // minimum 10, max(10, 7) = 10. Other results besides Fail and Succes are only stored.
            Player.Instance.Difficulty.WaveBudget = Mathf.Max(Player.Instance.Difficulty.MinWaveBudget, Player.Instance.Difficulty.WaveBudget - 5);
            ResetEncounterStreak();
        }
        else if (result == EncounterResult.Succes)
        {
            _encounterStreak++;
            TrophyController.Instance.SetValue("EncounterStreak", _encounterStreak);
        }
    }

    public void ResetEncounterStreak()
    {
        _encounterStreak = 0;
        TrophyController.Instance.SetValue("EncounterStreak", _encounterStreak);
    }

    public EncounterResult GetMapState()
    {
        // Read-once: the stored result is returned and cleared, so a second call gets None.
        EncounterResult result = _mapState;
        _mapState = EncounterResult.None;
        return result;
    }

    public void RevealTile(Kingdom kingdom, int childIndex)
    {
        string key = string.Format("{0}RevealData", kingdom.ToString());
        // Needs a grid made by LoadGrid or Load first, since the fresh array is empty and any
        // index throws.
        _kingdomTiles[key][childIndex] = 1;
    }

    public int[] LoadGrid(Kingdom kingdom, int defaultValue)
    {
        InitializeDictionaries();
        string key = string.Format("{0}RevealData", kingdom.ToString());
        // An empty grid is made defaultValue cells long, all 0; a grid that already exists is
        // returned as it is. The returned array is the stored one, so changes to it are saved.
        if (_kingdomTiles[key].Length < 1)
        {
            _kingdomTiles[key] = new int[defaultValue];
            for (int q = 0; q < _kingdomTiles[key].Length; q++)
            {
                _kingdomTiles[key][q] = 0;
            }
        }
        return _kingdomTiles[key];
    }

    public void SetPlayerPosition(Kingdom kingdom, CubeIndex cubeIndex, Vector3 worldPosition)
    {
        _lastVisitedKingdom = kingdom;
        PlayerCubePosition = cubeIndex;
        PlayerWorldPosition = worldPosition;
    }

    void InitializeDictionaries()
    {
        if (_hasInitializeDictionaries)
            return;

        _hasInitializeDictionaries = true;
        // These arrays fix which keys Save and Load walk and in what order.
        _townData = new string[5];
        _townData[0] = string.Format("{0}TownData", Kingdom.Rhyboflaven.ToString());
        _townData[1] = string.Format("{0}TownData", Kingdom.KeelhaulCove.ToString());
        _townData[2] = string.Format("{0}TownData", Kingdom.BarrenFaceland.ToString());
        _townData[3] = string.Format("{0}TownData", Kingdom.DinosaurKingdom.ToString());
        _townData[4] = string.Format("{0}TownData", Kingdom.Transylbria.ToString());

        _kingdomTowns = new Dictionary<string, int[]>(_townData.Length);
        for (int i = 0; i < _townData.Length; i++)
        {
            _kingdomTowns.Add(_townData[i], i == 0 ? new int[1] : new int[0]); //jest 0 townId, stad 1 elementy poczatkowe
        }


        _tileData = new string[5];
        _tileData[0] = string.Format("{0}RevealData", Kingdom.Rhyboflaven.ToString());
        _tileData[1] = string.Format("{0}RevealData", Kingdom.KeelhaulCove.ToString());
        _tileData[2] = string.Format("{0}RevealData", Kingdom.BarrenFaceland.ToString());
        _tileData[3] = string.Format("{0}RevealData", Kingdom.DinosaurKingdom.ToString());
        _tileData[4] = string.Format("{0}RevealData", Kingdom.Transylbria.ToString());

        _kingdomTiles = new Dictionary<string, int[]>(_tileData.Length);
        for (int i = 0; i < _tileData.Length; i++)
        {
            _kingdomTiles.Add(_tileData[i], new int[0]);
        }
    }

    /// <summary>
    /// One element per character: "0110" gives [0, 1, 1, 0].
    /// </summary>
    int[] StringToIntArray(string value)
    {
        int[] array = new int[value.Length];
        for (int i = 0; i < array.Length; i++)
        {
            array[i] = value[i] - '0';   // '0' is asci for 48, 49 is '1' etc.
        }
        return array;
    }

    string IntArrayToString(int[] array)
    {
        // Values are appended with no separator, so only values 0 to 9 read back the same through
        // StringToIntArray.
        StringBuilder sb = new StringBuilder(array.Length);
        for (int i = 0; i < array.Length; i++)
        {
            sb.Append(array[i]);
        }
        return sb.ToString();
    }

    string CubeIndexToString(CubeIndex value)
    {
        // A cube index (18, -1, -17) gives "18|-1|-17".
        return string.Format("{0}|{1}|{2}", value.x, value.y, value.z);
    }

    CubeIndex StringToCubeIndex(string value)
    {
        // An empty or null string gives a default CubeIndex; otherwise three parts separated by
        // "|" are needed.
        if (string.IsNullOrEmpty(value))
        {
            return new CubeIndex();
        }

        string[] data = value.Split(new string[] { "|" }, System.StringSplitOptions.None);
        int[] intData = new int[data.Length];
        for (int i = 0; i < data.Length; i++)
        {
            intData[i] = int.Parse(data[i]);
        }

        return new CubeIndex(intData[0], intData[1], intData[2]);
    }

    string Vector3ToString(Vector3 value)
    {
        return string.Format("{0}|{1}|{2}", value.x, value.y, value.z);
    }

    Vector3 StringToVector3(string value)
    {
        // An empty string gives Vector3.zero, the same value Reset uses and map objects take as
        // "not set".
        if (string.IsNullOrEmpty(value))
        {
            return Vector3.zero;
        }

        string[] data = value.Split(new string[] { "|" }, System.StringSplitOptions.None);
        float[] floatData = new float[data.Length];
        for (int i = 0; i < data.Length; i++)
        {
            floatData[i] = float.Parse(data[i]);
        }

        return new Vector3(floatData[0], floatData[1], floatData[2]);
    }
}
