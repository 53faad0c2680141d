/*
 * Once the enclosing canvas has a nonzero width, copies its width, height or both into this
 * RectTransform, as selected by the two flags. The wait covers a canvas whose width is still zero
 * when Start runs. Any axis whose flag is off keeps its own size.
 */
using System.Collections;
using UnityEngine;

public class ResizeToCanvasSize : MonoBehaviour
{	
	[SerializeField]
	private bool _x;

	[SerializeField]
	private bool _y;

	private IEnumerator Start()
	{
	   RectTransform canvasRectTransform = GetComponentInParent<Canvas>().GetComponent<RectTransform>();

	   RectTransform rectTransform = transform as RectTransform;
	   if(rectTransform == null || canvasRectTransform == null)
	      yield break;
	   
	   yield return new WaitUntil(() => !Mathf.Approximately(canvasRectTransform.sizeDelta.x, 0));
	   
	   rectTransform.sizeDelta = new Vector2(_x ? canvasRectTransform.sizeDelta.x : 
	       rectTransform.sizeDelta.x, _y ? canvasRectTransform.sizeDelta.y : rectTransform.sizeDelta.y);
	}
}
