/*
 * Animates a dropped loot pickup and flies it away when it is collected. Initialize stores the
 * positions and price, sets the draw order and starts Drop, which arcs the object from its start
 * to its drop point. A pointer press while interactable, or a direct MoveToPoint call, stops that
 * animation, plays the pickup effects and starts Move. Move carries the loot to the target while
 * shrinking it, then reports back through the callback and deactivates the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using SVGImporter;

public class EncounterLoot : MonoBehaviour, IPointerDownHandler
{
	[SerializeField]
	private AnimationCurve _horizontalCurve;
	[SerializeField]
	private AnimationCurve _verticalCurve;
	[SerializeField]
	private AnimationCurve _explosionCurve;

	[SerializeField]
	private float _duration = 1;
	[Header( "Audio" )]
	[SerializeField]
	private SoundGroup _lootPickup;
	[SerializeField]
	private SoundGroup _lootDrop;

	private EncounterLootReward _controller;
	private Vector2 _dropPosition;
	private Vector2 _startPosition;
	public float Reward => _price;
	float _price;
	bool _interactable = true;


	public void Initialize( EncounterLootReward controller, Vector2 startPosition, Vector2 endPosition, float price, bool interactable)
	{
		_controller		= controller;
		_dropPosition	= endPosition;
		_startPosition	= startPosition;
		_price			= price;
		_interactable	= interactable;

		// Lower drop points draw on top at -30 per unit of y: y = 2 gives order -60, y = -1 gives
		// 30.
		GetComponent<SVGRenderer>().sortingOrder = Mathf.RoundToInt( endPosition.y * -30 );

		StartCoroutine( Drop() );
	}
	
	public void OnPointerDown(PointerEventData eventData) 
	{
		if( _interactable) 
			MoveToPoint( _controller.EndPoint, _controller.ReachedPosition );
	}

	public void MoveToPoint( Vector2 position, System.Action<EncounterLoot> callback)
	{
		// Halts Drop, and any earlier Move, so only one coroutine writes the position.
		StopAllCoroutines();
		
		ObjectPool.Spawn( "SplintGemPickup", transform.position, new Quaternion() );
		StartCoroutine( Move( position, callback ) );

		FindObjectOfType<Screenshake>().DoPunch( 0.05f );
		GetComponent<Animator>().SetTrigger( "Pickup" );
		GetComponent<Collider2D>().enabled = false;

		_lootPickup.Play();
	}

	IEnumerator Drop()
	{
		var dropTime = Random.Range( .4f, .6f );
		var timer = 0f;
		_lootDrop.Play();
		
		Vector2 pos = _startPosition;
		while( timer < dropTime )
		{
			pos.x = Mathf.Lerp( _startPosition.x, _dropPosition.x, timer / dropTime );
			pos.y = Mathf.LerpUnclamped( _startPosition.y, _dropPosition.y, timer / dropTime );
			// The explosion curve lifts the straight path by three times its value, producing the
			// arc.
			pos.y += _explosionCurve.Evaluate( timer / dropTime ) * 3;
			transform.position = pos;
			timer += Time.deltaTime;
			yield return null;
		}
	}

	IEnumerator Move( Vector2 targetPoint, System.Action<EncounterLoot> callback )
	{
		var timer = 0f;
		Vector3 orginPoint = transform.position;

		while( timer < _duration )
		{
			var p = transform.position;
			// The curves remap normalized time into the blend fraction, and Lerp clamps results
			// outside 0 to 1.
			p.x = Mathf.Lerp( orginPoint.x, targetPoint.x, _horizontalCurve.Evaluate( timer / _duration ) );
			p.y = Mathf.Lerp( orginPoint.y, targetPoint.y, _verticalCurve.Evaluate( timer / _duration ) );

			transform.position = p;
			// Scale shrinks linearly from 1 to 0.4 whatever the curves do.
			transform.localScale = Vector3.one * Mathf.Lerp( 1, 0.4f, timer / _duration );

			timer += Time.deltaTime;
			yield return null;
		}

		// The callback sees the object while it is still active.
		if( callback != null)
			callback.Invoke( this );

		gameObject.SetActive( false );
	}
}
