/*
 * Runs the character menu scene. It places the character group according to the camera's aspect
 * ratio, also in edit mode. At play start it zooms the camera from size 5 to 4 while fading the
 * overlay out, then shows both inventories. Swapping heroes toggles each character, flips the
 * active index, plays the swap animation and refreshes the panels after 0.24 seconds, and a lock
 * blocks further swaps for that same delay.
 */
using System;
using System.Collections;
using UnityEngine;

[ExecuteInEditMode]
public class PlayerMenuController : MonoBehaviour {
    private enum TransitionMode {
        Show,
        Hide,
        Swap
    }

    [Header("characters")]
    [SerializeField]
    private AnimationCurve _positionCurve;
    [SerializeField]
    private AnimationCurve _scaleCurve;

    [Header("player menu")]
    [SerializeField]
    private Camera _camera;
    [SerializeField]
    private CanvasGroup _transitionCanvas;

    [SerializeField]
    private Color _disabledCharacter;

    [SerializeField]
    private PlayerCharacter[] _characters;
    [SerializeField]
    private PlayerInventory[] _inventories;

    [SerializeField]
    private CarouselController _carouselController;

    [Space(10f)]
    [SerializeField]
    private AudioClip _onPlayerSwapSFX;

    private Party _party;
    private int _activeHero;
    private bool _swordMode = true;
    private bool _canSwap = true;

    /// <summary>
    /// Awake also runs in edit mode, so position and scale follow the aspect ratio while editing.
    /// </summary>
    private void Awake() {
        UpdatePlayerPosition();
    }

    private void Start() {
        if (!Application.isPlaying) {
            return;
        }

        _party = SyradexSword.Player.Instance.Party;
        UpdateSwordPanels();

        StartCoroutine(Zoom());
    }

    private void UpdatePlayerPosition() {
        Camera cam = _camera;
        Vector3 position = transform.position;
        position.x = _positionCurve.Evaluate(cam.aspect);
        transform.position = position;

        Vector3 charScale = Vector3.one * _scaleCurve.Evaluate(cam.aspect);
        // Negating x mirrors the characters horizontally.
        charScale.x *= -1f;
        transform.localScale = charScale;
    }

    public void OnPlayerSwap() {
        if (!_canSwap) {
            return;
        }

        if (_swordMode) {
            SoundManager.PlaySfx(_onPlayerSwapSFX);
            for (int i = 0; i < _characters.Length; i++) {
                _characters[i].ToggleActive();
            }

            // Only two heroes are toggled: 0 becomes 1 and 1 becomes 0.
            _activeHero = _activeHero == 0 ? 1 : 0;

            StartCoroutine(WaitAndDo(0.24f, UpdateSwordPanels));

            UpdateSwordMode(TransitionMode.Swap);

            _canSwap = false;
            StartCoroutine(WaitAndDo(0.24f, SetSwapTrue));
        }
    }

    public void UpdateSwordPanels() {
        _inventories[0].UpdateInventory(_party.Heroes[_activeHero]);
        // The second inventory gets the other hero: active 0 gives |0-1| = 1, and active 1 gives
        // 0.
        _inventories[1].UpdateInventory(_party.Heroes[Mathf.Abs(_activeHero - 1)]);
    }
    
    private void UpdateSwordMode(TransitionMode mode) {
        for (int i = 0; i < _characters.Length; i++) {
            // Characters and inventories are paired by index, so _inventories needs at least as
            // many entries as _characters.
            _characters[i].SetSwordMode(_swordMode);
            switch (mode) {
                case TransitionMode.Show:
                    _inventories[i].Show();
                    break;
                case TransitionMode.Hide:
                    _inventories[i].Hide();
                    break;
                case TransitionMode.Swap:
                    _inventories[i].Swap();
                    break;
                default:
                    throw new ArgumentOutOfRangeException("mode", mode, null);
            }
        }
    }

    private void SetSwapTrue() {
        _canSwap = true;
    }

    private IEnumerator WaitAndDo(float duration, Action callback) {
        if (callback == null) {
            yield break;
        }

        yield return Yielders.Wait(duration);

        callback();
    }

    private IEnumerator Zoom() {
        // Starting one frame negative makes the first frame evaluate at timer 0, so the zoom
        // begins exactly at size 5 with a full overlay.
        float timer = -Time.deltaTime;
        while (timer < 0.5f) {
            timer += Time.deltaTime;

            _camera.orthographicSize = Mathf.Lerp(5f, 4f, timer / 0.5f);

            _transitionCanvas.alpha = Mathf.Lerp(1f, 0f, timer / 0.5f);

            yield return null;
        }

        _transitionCanvas.alpha = 0f;
        _camera.orthographicSize = 4f;

        // The inventories appear only after the fade has completed.
        _inventories[0].Show();
        _inventories[1].Show();
    }
}
