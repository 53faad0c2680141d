using UnityEngine;

/// <summary>
/// An arrow at the edge of the view that points the way to a map element, such as the next story quest,
/// while it tracks one.
/// </summary>
public class ItemIndicator : MonoBehaviour
{
    [SerializeField]
    private GameObject _arrow;

    private Transform _target;

    private bool _isTracking;

    /// <summary>
    /// Follows the target while tracking; null or not tracking hides the arrow.
    /// </summary>
    public void ChangeTrackingTarget(Transform target, bool isTracking)
    {
        _target = target;
        _isTracking = isTracking;
        _arrow.SetActive(_target != null && _isTracking);
    }

    private void LateUpdate()
    {
        if (_target == null || !_isTracking)
        {
            return;
        }

        Vector3 direction = _target.position - transform.position;
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        _arrow.transform.rotation = Quaternion.Euler(0f, 0f, angle);
    }
}
