/*
 * Keeps a balloon's height matched to its text, in edit mode as well as in play. Each frame it
 * compares the text rect's sizeDelta with the last value seen, and only on a change does it do
 * anything. It then sets the alignment to TopLeft above the height threshold or Top at or below
 * it, and grows this rect to the text height plus a margin.
 */
using TMPro;
using UnityEngine;

[ExecuteInEditMode]
public class BalloonSizeFitter : MonoBehaviour
{
	[SerializeField] private TMP_Text _target;
	private RectTransform _targetTransform;
	private RectTransform _rectTransform;
	[SerializeField] private float _minSize = 100f;
	[SerializeField] private float _minChangeSize = 301f;
	[SerializeField] private float _offset = 38f;

	private Vector2 _lastSize = Vector2.zero;
	
	void Start()
	{
		_rectTransform = (RectTransform)transform;
		_targetTransform = _target.rectTransform;
	}

	// Update is called once per frame
	void Update()
	{
		// Start may not have run yet, so the cached transform can still be null.
		if (_targetTransform == null)
		{
			return;
		}

		if (_lastSize == _targetTransform.sizeDelta)
		{
			return;
		}
		_lastSize = _targetTransform.sizeDelta;


        // A text rect taller than 301 switches to left alignment; 301 or shorter stays centred.
        if (_targetTransform.rect.height > _minChangeSize)
        {
            _target.alignment = TextAlignmentOptions.TopLeft;
            Resize();
        }
        else if (_targetTransform.rect.height <= _minChangeSize)
        {
            _target.alignment = TextAlignmentOptions.Top;
            Resize();
        }
	}

	private void Resize()
	{
		var size = _rectTransform.sizeDelta;
		// The height comes from the target's rect but is floored at the minimum. A 60-high text
		// gives max(100, 60) + 38 = 138, and a 250-high text gives 288.
		size.y = Mathf.Max(_minSize, _targetTransform.rect.height) + _offset;
		_rectTransform.sizeDelta = size;
	}
}
