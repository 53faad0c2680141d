using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The fog over a kingdom: a cloud on every tile not yet revealed. ForceUpdate takes the clouds off the
/// tiles revealed since; GetCloud makes a loose copy of a cloud, for a revealed tile to fade out.
/// </summary>
public class CloudController : MonoBehaviour
{
    #region Fields

    [SerializeField]
    private List<GameObject> _cloudPrefabs = new List<GameObject>();

    private readonly Dictionary<MapTile, GameObject> _clouds = new Dictionary<MapTile, GameObject>();

    #endregion

    #region Properties

    public static CloudController Instance { get; private set; }

    #endregion

    #region MonoBehaviour

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    #endregion

    #region Functions

    /// <summary>
    /// Covers the tile with one of the clouds, picked at random.
    /// </summary>
    public void CoverTile(MapTile tile)
    {
        GameObject prefab = _cloudPrefabs.PickElement();
        GameObject cloud = Instantiate(prefab, transform);
        cloud.name = prefab.name;
        _clouds[tile] = cloud;
        tile.AddCloud(cloud);
    }

    /// <summary>
    /// A new cloud like the named one, not over any tile.
    /// </summary>
    public GameObject GetCloud(string cloudName)
    {
        GameObject prefab = _cloudPrefabs.Find(cloud => cloud.name == cloudName);
        GameObject copy = Instantiate(prefab);
        copy.name = prefab.name;
        copy.SetActive(true);
        return copy;
    }

    /// <summary>
    /// Hides the cloud of every tile revealed since it was covered.
    /// </summary>
    public void ForceUpdate()
    {
        foreach (KeyValuePair<MapTile, GameObject> cloud in _clouds)
        {
            if (cloud.Value != null && cloud.Key.IsRevealed())
            {
                cloud.Value.SetActive(false);
            }
        }
    }

    #endregion
}
