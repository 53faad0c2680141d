/*
 * Sets the camera's orthographic size from its aspect ratio through a curve, once at Awake.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraAspect : MonoBehaviour
{
    [SerializeField]
    private AnimationCurve _zoomCurve;

    private void Awake()
    {
        Camera camera = GetComponent<Camera>();
        camera.orthographicSize = _zoomCurve.Evaluate(camera.aspect);
    }
}
