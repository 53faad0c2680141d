using UnityEngine;

/// <summary>
/// Lets the player drag the map: while the finger or mouse is held, the camera follows it so that the
/// point of the map first touched stays under it. A tutorial step turns it off to keep the view still.
/// </summary>
[RequireComponent(typeof(Camera))]
public class CameraPanning : MonoBehaviour
{
    #region Fields

    private Camera _camera;

    private bool _isDragging;

    /// <summary>
    /// The point of the map, at depth 0, where the drag began.
    /// </summary>
    private Vector3 _dragPoint;

    #endregion

    #region MonoBehaviour

    private void Awake()
    {
        _camera = GetComponent<Camera>();
    }

    private void OnDisable()
    {
        _isDragging = false;
    }

    private void Update()
    {
        if (!Input.GetMouseButton(0))
        {
            _isDragging = false;
            return;
        }

        Vector3 point = MapPoint(Input.mousePosition);
        if (_isDragging)
        {
            transform.position += _dragPoint - point;
        }
        else
        {
            _isDragging = true;
            _dragPoint = point;
        }
    }

    #endregion

    #region Functions

    private Vector3 MapPoint(Vector3 screenPoint)
    {
        return _camera.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, -transform.position.z));
    }

    #endregion
}
