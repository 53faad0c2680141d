/*
 * Marks a UI spot for the tutorial overlay, holding the mask shape and size and reporting its
 * screen position through a given camera.
 */
using UnityEngine;

public class TutorialUIPoint : MonoBehaviour
{
	[SerializeField] private TutorialOverlayShape _shape;
	[SerializeField] private Vector2 _scale;

	public TutorialOverlayShape Shape { get { return _shape; } }
	public Vector2 Position(Camera camera) { return RectTransformUtility.WorldToScreenPoint(camera, transform.position); }
	public Vector2 Scale { get { return _scale; } }

	public void Set(TutorialOverlayShape shape, Vector2 scale)
	{
		_shape = shape;
		_scale = scale;
	}
}
