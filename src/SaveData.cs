/*
 * Turns the player's state into text, stores it in the local profile as save.json, and reads it
 * back on load. The static Save and Load go through the single instance recorded by the
 * constructor, and that instance uses the injected profile manager. A SaveData must therefore be
 * constructed and injected before either is called. The last text is cached in _data, and the
 * profile is read only when that cache is empty.
 */
#region Using Directives

using SyradexSword;
using UnityEngine;
using Zenject;

#endregion

public sealed class SaveData
{
    #region Fields

    private static string _data;

    private static SaveData _instance;

    private const string _identifier = "save.json";

    #endregion

    #region Constructors

    public SaveData()
    {
        _instance = this;
    }

    #endregion

    #region Functions

    public static string GetSaveData()
    {
        return _data;
    }

    public static void Save()
    {
        Archive archive = new Archive();
        Player.Instance.Save(archive);
        _data = archive.Serialize();

        _instance.WriteData();
    }

    public static void Load()
    {
        GetData();

        // There is still no save, save is empty
        if (string.IsNullOrEmpty(_data))
        {
            // With nothing to load, the player keeps its current state.
            return;
        }

        Archive archive = new Archive();
        archive.Deserialize(_data);
        Player.Instance.Load(archive);
    }

    private void WriteData()
    {
        Debug.Log("[SAVEDATA] WriteData to " + _profileManager.ProfilePath);
        _profileManager.WriteToProfile(_data, _identifier);
    }

    private void ReadData()
    {
        Debug.Log("[SAVEDATA] ReadData from " + _profileManager.ProfilePath);
        _data = _profileManager.ReadFromProfile<string>(_identifier);
    }

    private static void GetData()
    {
        if (string.IsNullOrEmpty(_data))
        {
            _instance.ReadData();
        }
    }
    #endregion

    #region Injection

    [Inject]
    private readonly LocalProfileManager _profileManager;

    #endregion
}
