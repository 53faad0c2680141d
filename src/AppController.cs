using System;
using System.Collections;
using AssetBundles;
using Common.Signals;
using SyradexSword;
using UnityEngine;
using Zenject;

/// <summary>
/// Project-wide singleton that starts the game: it announces that the app is initialized, loads the
/// first scene and readies the asset bundles, which the main menu waits for.
/// </summary>
public class AppController : MonoBehaviour
{
    #region Fields

    [SerializeField, SceneSelect]
    private string _firstScene;

    [Inject]
    private AppDidInitializeSignal.Trigger _appDidInitializeTrigger;

    #endregion

    #region Properties

    public static AppController Instance { get; private set; }

    public bool HasDownloadedBundles { get; private set; }

    #endregion

    #region MonoBehaviour

    private void Awake()
    {
        if (Instance != null)
        {
            throw new Exception("Multiple instances of singleton AppController.");
        }
        Instance = this;
    }

    private IEnumerator Start()
    {
        _appDidInitializeTrigger.Fire();
        SceneLoader.Instance.LoadSceneFirst(_firstScene);

        yield return AssetBundleManager.Initialize();
        HasDownloadedBundles = true;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    #endregion

    #region Functions

    /// <summary>
    /// Goes back to the first scene, where the main menu reloads the saved progress.
    /// </summary>
    public void Restart()
    {
        SceneLoader.Instance.LoadScene(_firstScene, false, false);
    }

    #endregion
}
