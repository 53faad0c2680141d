/*
 * Runs a half-second transition to a chosen scene. The camera zooms to half its orthographic size
 * while a canvas group fades in, and then the scene loader loads the scene with black. On start, a
 * notification object is shown only when the sword collection has a new sword.
 */
using UnityEngine;
using UnityEngine.UI;
using SyradexSword;
using System.Collections;

public class ToPlayerMenuButton : MonoBehaviour 
{
	[SerializeField]private Camera _camera;
	[SerializeField] private CanvasGroup _TransitionCanvas;
	[SerializeField][SceneSelectAttribute] private string _scene;
	[SerializeField] private GameObject _newNotification;

	private bool _isTransition;

	public Button.ButtonClickedEvent OnClick
	{
		get
		{
			return GetComponent<Button>().onClick;
		}
	}

	void Start () 
	{
		_newNotification.SetActive(SwordCollection.Instance.HasNewSword());
	}

	public void Click()
	{
		// The flag is never cleared here, so only the first click starts the transition.
		if(_isTransition)
		{
			return;
		}
		_isTransition = true;
		StartCoroutine(LoadPlayerMenu());

	}
	public IEnumerator LoadPlayerMenu()
	{
		float timer = 0f;
		float beginZoom = _camera.orthographicSize;
		while(timer < 0.5f)
		{
			timer += Time.deltaTime;
			// Both lerps share the fraction timer/0.5, which Lerp clamps at 1.
			_TransitionCanvas.alpha = Mathf.Lerp(0f, 1f, timer/0.5f);
			// A size of 10 ends at 5.
			_camera.orthographicSize = Mathf.Lerp(beginZoom, beginZoom / 2f, timer/0.5f);
			yield return null;
		}
		_TransitionCanvas.alpha = 1f;
		SceneLoader.Instance.LoadScene(_scene, Color.black);
	}
}
