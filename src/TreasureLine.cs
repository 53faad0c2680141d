using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The dotted route on the kingdom map, as on a treasure map: a dot every so far along the points. A new
/// route replaces the last one.
/// </summary>
public class TreasureLine : MonoBehaviour
{
    [SerializeField]
    private GameObject _dotPrefab;

    [SerializeField]
    private float _spacing = 0.5f;

    private readonly List<GameObject> _dots = new List<GameObject>();

    private static TreasureLine _instance;

    private void Awake()
    {
        _instance = this;
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    /// <summary>
    /// Draws the route through the points in order; a map without a route line draws nothing.
    /// </summary>
    public static void DrawLine(List<Vector3> points)
    {
        if (_instance != null)
        {
            _instance.Draw(points);
        }
    }

    private void Draw(List<Vector3> points)
    {
        foreach (GameObject dot in _dots)
        {
            Destroy(dot);
        }
        _dots.Clear();

        for (int i = 0; i + 1 < points.Count; i++)
        {
            float length = Vector3.Distance(points[i], points[i + 1]);
            for (float d = 0f; d < length; d += _spacing)
            {
                _dots.Add(Instantiate(_dotPrefab, Vector3.Lerp(points[i], points[i + 1], d / length), Quaternion.identity, transform));
            }
        }
    }
}
