using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The world map: its camera centres on the player's figure, and zooming into a town travels to that town
/// in its kingdom.
/// </summary>
public class WorldmapController : MonoBehaviour
{
    #region Fields

    [SerializeField]
    private Camera _camera;

    [SerializeField]
    private WorldmapPlayer _player;

    /// <summary>
    /// Seconds the zoom into a town takes.
    /// </summary>
    [SerializeField]
    private float _zoomTime = 1f;

    /// <summary>
    /// The camera's size when zoomed in on a town.
    /// </summary>
    [SerializeField]
    private float _zoomedSize = 1f;

    #endregion

    #region Properties

    public static WorldmapController Instance { get; private set; }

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

    public void FocusOnPlayer()
    {
        CenterOn(_player.transform.position);
    }

    /// <summary>
    /// Zooms in on the town, then loads its kingdom with the party in it.
    /// </summary>
    public void ZoomInOnTown(Kingdom kingdom, int townId, Vector3 position)
    {
        StartCoroutine(Zoom(position, () => WorldLoader.Instance.LoadKingdom(kingdom, townId)));
    }

    private void CenterOn(Vector3 position)
    {
        _camera.transform.position = new Vector3(position.x, position.y, _camera.transform.position.z);
    }

    private IEnumerator Zoom(Vector3 position, Action onZoomed)
    {
        Vector3 start = _camera.transform.position;
        Vector3 end = new Vector3(position.x, position.y, start.z);
        float startSize = _camera.orthographicSize;
        for (float t = 0f; t < 1f; t += Time.deltaTime / _zoomTime)
        {
            _camera.transform.position = Vector3.Lerp(start, end, t);
            _camera.orthographicSize = Mathf.Lerp(startSize, _zoomedSize, t);
            yield return null;
        }
        _camera.transform.position = end;
        _camera.orthographicSize = _zoomedSize;
        onZoomed();
    }

    #endregion
}
