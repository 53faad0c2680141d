/*
 * Abstract base declaring Continue and Complete for subclasses to implement.
 */
using UnityEngine;

public abstract class DialogueBaseController : MonoBehaviour 
{
	public abstract void Continue();
	public abstract void Complete();
}
