/*
 * Mirrors a Toggle's on state into the Animator's IsOn bool. It subscribes to changes and applies
 * the current state once in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
[RequireComponent(typeof(Animator))]
public class ToggleAnimator : MonoBehaviour {

	private Animator _animator;
	/// <summary>
	/// The parameter hash is computed once instead of on every change.
	/// </summary>
	private int _isOnHash = Animator.StringToHash("IsOn");

	void Awake()
	{
		_animator = GetComponent<Animator>();
		var toggle = GetComponent<Toggle>();
		toggle.onValueChanged.AddListener(OnToggle);
		OnToggle(toggle.isOn);
	}

	private void OnToggle(bool value)
	{
		_animator.SetBool(_isOnHash, value);
	}
}
