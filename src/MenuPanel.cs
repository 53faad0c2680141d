using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A menu panel that fades in when shown and out when hidden; the callback runs once the fade is
/// done. Showing also activates the panel; hiding leaves that to the callback.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class MenuPanel : MonoBehaviour
{
    #region Fields

    [SerializeField]
    private float _fadeDuration = 0.2f;

    #endregion

    #region Functions

    public void Show(Action onComplete, bool animate)
    {
        // A panel that was inactive fades in from nothing.
        if (!gameObject.activeSelf)
        {
            GetComponent<CanvasGroup>().alpha = 0f;
            gameObject.SetActive(true);
        }

        Fade(1f, onComplete, animate);
    }

    public void Hide(Action onComplete, bool animate)
    {
        Fade(0f, onComplete, animate);
    }

    private void Fade(float alpha, Action onComplete, bool animate)
    {
        StopAllCoroutines();

        // A panel on its way out takes no more taps.
        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.interactable = alpha > 0f;
        canvasGroup.blocksRaycasts = alpha > 0f;

        if (animate && gameObject.activeInHierarchy)
        {
            StartCoroutine(DoFade(canvasGroup, alpha, onComplete));
        }
        else
        {
            canvasGroup.alpha = alpha;
            if (onComplete != null)
            {
                onComplete();
            }
        }
    }

    private IEnumerator DoFade(CanvasGroup canvasGroup, float alpha, Action onComplete)
    {
        float from = canvasGroup.alpha;
        float timer = 0f;
        while (timer < _fadeDuration)
        {
            timer += Time.deltaTime;
            canvasGroup.alpha = Mathf.Lerp(from, alpha, timer / _fadeDuration);

            yield return null;
        }

        canvasGroup.alpha = alpha;
        if (onComplete != null)
        {
            onComplete();
        }
    }

    #endregion
}
