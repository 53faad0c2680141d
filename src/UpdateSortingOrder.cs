/*
 * Keeps child SVG renderers layered by position. Each frame it reads y, or z when chosen, and
 * refreshes only after a move of more than 0.05. A refresh sets each renderer to its starting
 * order plus the position times -100 plus a fixed addition.
 */
using UnityEngine;
using SVGImporter;

public class UpdateSortingOrder : MonoBehaviour
{
	/// <summary>
	/// When set, z replaces y as the sorting position.
	/// </summary>
	[SerializeField] private bool _useZ;
	[SerializeField] private int _sortingAddition;

	private Transform _transform;

	private SVGRenderer[] _characterRenderers;
	private int[] _baseSortingOrder;

	/// <summary>
	/// Holds the position used at the last refresh, which is z when _useZ is set.
	/// </summary>
	private float _previousY;

	private const float _offsetY = 0.05f;
	private const float _sortingMultiplier = -100f;

	void Start()
	{
		FindRenderers();
		// Applied once at the start, as an object that stays within 0.05 of zero is never refreshed.
		UpdateRenderers();
	}

	void Update()
	{
		CheckRenderers();
	}

	private void FindRenderers()
	{
		_transform = transform;
		// Inactive children are included, and their starting orders are saved once as the base.
		_characterRenderers = _transform.GetComponentsInChildren<SVGRenderer>(true);

		_baseSortingOrder = new int[_characterRenderers.Length];
		for (int i = 0; i < _characterRenderers.Length; i++)
		{
			_baseSortingOrder[i] = _characterRenderers[i].sortingOrder;
		}
	}

	private void CheckRenderers()
	{
		var currentPos = _useZ ? _transform.position.z : _transform.position.y;

		if (Mathf.Abs(currentPos - _previousY) > _offsetY)
		{
			_previousY = currentPos;
			UpdateRenderers();
		}
	}

	private void UpdateRenderers()
	{
		// With a position of 1.234, the change is RoundToInt(-123.4) = -123. A base of 5 with an
		// addition of 2 then gives -116. Higher objects get lower orders.
		var change = Mathf.RoundToInt(_previousY * _sortingMultiplier);
		for (int i = 0; i < _characterRenderers.Length; i++)
		{
			_characterRenderers[i].sortingOrder = _baseSortingOrder[i] + change + _sortingAddition;
		}
	}
}
