/*
 * Fades the transition overlay to opaque over half a second, then loads either the tutorial
 * kingdom or the last kingdom.
 */
using UnityEngine;
using SyradexSword;
using System.Collections;

public class MenuBar : MonoBehaviour {
    [SerializeField]
    private CanvasGroup _transitionCanvas;

    private void Awake() { }

    public void CloseCharacterMenu() {
        // Only a fully transparent overlay starts the fade, so presses during a running fade do
        // nothing.
        if (Mathf.Approximately(_transitionCanvas.alpha, 0f)) {
            StartCoroutine(BackToWorld());
        }
    }

    private IEnumerator BackToWorld() {
        float timer = 0f;
        while (timer < 0.5f) {
            timer += Time.deltaTime;

            _transitionCanvas.alpha = Mathf.Lerp(0f, 1f, timer / 0.5f);

            yield return null;
        }

        _transitionCanvas.alpha = 1f;

        if (Player.Instance.TutorialIndex <= 2) {
            Player.Instance.TutorialIndex = 2;
            SceneLoader.Instance.LoadScene(WorldLoader.TutorialKingdomScene, Color.black);
        } else {
            WorldLoader.Instance.LoadLastKingdom(Color.black);
        }
    }
}
