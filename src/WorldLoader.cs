using System;
using SyradexSword;
using UnityEngine;

/// <summary>
/// Project-wide singleton that takes the player back to the map: the tutorial kingdom until the
/// tutorial is done, else the kingdom visited last, whose scene has the kingdom's name.
/// </summary>
public class WorldLoader : MonoBehaviour
{
    #region Fields

    public const string TutorialKingdomScene = "KingdomTutorial";

    private const int NoFocus = -1;

    /// <summary>
    /// The map element the next kingdom scene centres on; none puts the camera on the player.
    /// </summary>
    private int _focusId = NoFocus;

    #endregion

    #region Properties

    public static WorldLoader Instance { get; private set; }

    /// <summary>
    /// The town the next kingdom scene centres on, with the player in it; -1 for none.
    /// </summary>
    public int FocusId
    {
        get { return _focusId; }
    }

    #endregion

    #region MonoBehaviour

    private void Awake()
    {
        if (Instance != null)
        {
            throw new Exception("Multiple instances of singleton WorldLoader.");
        }
        Instance = this;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    #endregion

    #region Functions

    /// <summary>
    /// The scene of the last kingdom; while the tutorial runs that is the tutorial kingdom, unless
    /// skipTutorial asks for the real one.
    /// </summary>
    public string GetLastKingdomScene(bool skipTutorial)
    {
        if (!skipTutorial && Player.Instance.TutorialIndex < (int)TutorialProgression.Fight2Done)
        {
            return TutorialKingdomScene;
        }

        return MapDataController.Instance.LastVisitedKingdom.ToString();
    }

    public void LoadLastKingdom()
    {
        SceneLoader.Instance.LoadScene(GetLastKingdomScene(false));
    }

    public void LoadLastKingdom(Color transitionColor)
    {
        SceneLoader.Instance.LoadScene(GetLastKingdomScene(false), transitionColor);
    }

    /// <summary>
    /// Loads the kingdom with the player arriving at its town of that id.
    /// </summary>
    public void LoadKingdom(Kingdom kingdom, int townId)
    {
        _focusId = townId;
        SceneLoader.Instance.LoadScene(kingdom.ToString());
    }

    public void ResetFocusId()
    {
        _focusId = NoFocus;
    }

    #endregion
}
