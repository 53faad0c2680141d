/*
 * Component holding a cloud's Animator reference, with no behaviour of its own.
 */
using UnityEngine;

public class TileCloud : MonoBehaviour 
{
	[SerializeField] Animator _cloudAnimator;
}
