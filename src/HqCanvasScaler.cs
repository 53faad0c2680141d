using UnityEngine;

/// <summary>
/// Component to resize the carousel canvas, to fit any and all screens.
/// </summary>
[RequireComponent(typeof(Canvas))]
public class HqCanvasScaler : MonoBehaviour
{
    [SerializeField]
    private Camera _camera;

	private void Awake()
	{
        if(_camera == null)
            return;

		float aspect = _camera.aspect;

        // Only landscape screens are widened; width becomes height × aspect, for example 1080 ×
        // 16/9 = 1920.
        if(aspect > 1f)
        {
		    RectTransform rectTransform = GetComponent<RectTransform>();
		    rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.y*(aspect), rectTransform.sizeDelta.y);
        }
	}
}
