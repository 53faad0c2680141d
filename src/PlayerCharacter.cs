/*
 * Presentation for one hero figure in the menu. Awake makes only index 0 active and tints the
 * others with the disabled color. ToggleActive flips that state, sets the animator bool and fades
 * the tint over 0.2 seconds. Eat, Drink, Hover and SetSwordMode trigger animations or scale
 * feedback, and Eat also spawns heal particles at a marker.
 */
using SVGImporter;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlayerCharacter : MonoBehaviour {
    [SerializeField]
    private int _characterIndex;

    [SerializeField]
    private Animator _animator;

    [Header("Animator Values")]
    [SerializeField]
    [AnimParams("_animator")]
    private string _activeBool;
    [SerializeField]
    [AnimParams("_animator")]
    private string _swordModeBool;
    [SerializeField]
    [AnimParams("_animator")]
    private string _eatTrigger;
    [SerializeField]
    [AnimParams("_animator")]
    private string _drinkTrigger;

    [SerializeField]
    private GameObject _healParticles;
    [SerializeField]
    private Transform _healParticlesPosition;

    [SerializeField]
    private Color _disabledColor;

    private SVGRenderer[] _renderers;
    private bool _isActive;

    private void Awake() {
        _isActive = _characterIndex == 0;
        // Inactive children are included, so hidden renderers are tinted too.
        _renderers = GetComponentsInChildren<SVGRenderer>(true);

        if (!_isActive) {
            ChangeColor(_disabledColor);
        }
    }

    public void ToggleActive() {
        _isActive = !_isActive;
        _animator.SetBool(_activeBool, _isActive);

        StartCoroutine(
            _isActive ?
                DoLerpColor(_disabledColor, Color.white, 0.2f) :
                DoLerpColor(Color.white, _disabledColor, 0.2f)
        );
    }

    public void SetSwordMode(bool value) {
        _animator.SetBool(_swordModeBool, value);
    }

    public void Eat() {
        _animator.SetTrigger(_eatTrigger);
        Instantiate(_healParticles, _healParticlesPosition.position, _healParticlesPosition.localRotation);
    }

    public void Hover(bool hasHover) {
        if (hasHover) {
            // Hover enlarges uniformly by 5 percent and resets to unit scale, overwriting any
            // other scale on this transform.
            transform.localScale = Vector3.one * 1.05f;
        } else {
            transform.localScale = Vector3.one;
        }
    }

    public void Drink() {
        _animator.SetTrigger(_drinkTrigger);
    }

    private void ChangeColor(Color c) {
        if (_renderers == null) {
            return;
        }

        for (int i = 0; i < _renderers.Length; i++) {
            // Renderers with overrideSorter set keep their own color and are never tinted.
            if (_renderers[i].overrideSorter) {
                continue;
            }

            _renderers[i].color = c;
        }
    }

    private System.Collections.IEnumerator DoLerpColor(Color from, Color to, float duration) {
        float timer = 0f;
        // The timer overshoots duration on the last frame, so the final ChangeColor pins the exact
        // target color.
        while (timer < duration) {
            timer += Time.deltaTime;
            ChangeColor(Color.Lerp(from, to, timer / duration));

            yield return null;
        }

        ChangeColor(to);
    }
}
