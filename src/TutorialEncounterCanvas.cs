/*
 * Shows one tutorial speech balloon at a time, for Prohyas or Vambre in an active or inactive
 * style, scales it in and out with curves and raises OnNext when the player taps. Each Show
 * overload chooses the UnityEvent that counts as the tap (the block's button, a given Button or a
 * ClickElement) and unhooks Click from the previous one; ShowBalloon then hooks Click to the
 * chosen event. A tap plays a sound, unhooks Click, hides the balloon and invokes OnNext, but only
 * once clicks have been re-enabled.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TutorialEncounterCanvas : MonoBehaviour
{
    [SerializeField] private RectTransform _prohyasBalloonActive;
    [SerializeField] private RectTransform _prohyasBalloonInActive;
    [SerializeField] private RectTransform _vambreBalloonActive;
    [SerializeField] private RectTransform _vambreBalloonInActive;
    [SerializeField] private GameObject _block;
    [SerializeField] private AnimationCurve _showCurve;
    [SerializeField] private AnimationCurve _hideCurve;
    [SerializeField] private AudioClip _tapSfx;

    private RectTransform _activeBalloon;
    private bool _canClick;
    private UnityEvent _clickEvent;
    private UnityEvent _onNext = new UnityEvent();

    public UnityEvent OnNext => _onNext;

    public void ShowProhyasText(bool active, string text, bool setBlockActive = false)
    {
        _clickEvent?.RemoveListener(Click);
        _block.SetActive(setBlockActive);
        // If the block stays off, _clickEvent keeps the previous event, from which Click was just
        // removed, and ShowBalloon hooks Click back onto it.
        if (setBlockActive)
            _clickEvent = _block.GetComponent<Button>().onClick;

        ShowBalloon(active ? _prohyasBalloonActive : _prohyasBalloonInActive, text);
    }

    public void ShowProhyasText(bool active, string text, Button continueButton)
    {
        _clickEvent?.RemoveListener(Click);
        _block.SetActive(false);
        continueButton.interactable = false;
        // The continue button stays non-interactable for 0.5 s; the coroutine restores it.
        StartCoroutine(WaitAndDo(0.5f, () => { continueButton.interactable = true; }));
        _clickEvent = continueButton.onClick;

        ShowBalloon(active ? _prohyasBalloonActive : _prohyasBalloonInActive, text);
    }

    public void ShowProhyasText(bool active, string text, ClickElement continueButton)
    {
        _clickEvent?.RemoveListener(Click);
        _block.SetActive(false);
        continueButton.enabled = false;
        StartCoroutine(WaitAndDo(0.5f, () => { continueButton.enabled = true; }));
        _clickEvent = continueButton.OnClick;
        ShowBalloon(active ? _prohyasBalloonActive : _prohyasBalloonInActive, text);
    }

    public void ShowVambreText(bool active, string text, bool setBlockActive = false)
    {
        _clickEvent?.RemoveListener(Click);
        _block.SetActive(setBlockActive);
        // Unlike the Prohyas overload, the block's button becomes the tap event even when the
        // block stays inactive.
        _clickEvent = _block.GetComponent<Button>().onClick;

        ShowBalloon(active ? _vambreBalloonActive : _vambreBalloonInActive, text);
    }

    public void ShowVambreText(bool active, string text, Button continueButton)
    {
        _clickEvent?.RemoveListener(Click);
        _block.SetActive(false);
        continueButton.interactable = false;
        StartCoroutine(WaitAndDo(0.5f, () => { continueButton.interactable = true; }));
        _clickEvent = continueButton.onClick;

        ShowBalloon(active ? _vambreBalloonActive : _vambreBalloonInActive, text);
    }

    public void ShowVambreText(bool active, string text, ClickElement continueButton)
    {
        _clickEvent?.RemoveListener(Click);
        _block.SetActive(false);
        continueButton.enabled = false;
        StartCoroutine(WaitAndDo(0.5f, () => { continueButton.enabled = true; }));
        _clickEvent = continueButton.OnClick;
        
        ShowBalloon(active ? _vambreBalloonActive : _vambreBalloonInActive, text);
    }

    public void HideBalloon()
    {
        if (!_activeBalloon)
            return;

        // StartCoroutine runs DoScale up to its first yield at once, so it copies _activeBalloon
        // before the next line clears it.
        StartCoroutine(DoScale(_hideCurve));
        _activeBalloon = null;
        _block.SetActive(false);
    }

    private void Click()
    {
        // Taps are ignored until EnableClick or the end of DoScale sets _canClick.
        if (!_canClick)
            return;

        SoundManager.PlaySfx(_tapSfx, 1f);

        if (_clickEvent != null)
        {
            // Click removes itself before hiding and raising OnNext, so a second tap on the same
            // event does nothing.
            _clickEvent.RemoveListener(Click);
            _clickEvent = null;
        }

        HideBalloon();
        _onNext.Invoke();
    }

    private void ShowBalloon(RectTransform targetBalloon, string text)
    {
        // Hides any balloon still showing before the new one replaces it, so only one balloon is
        // ever active; the block stays as the caller set it.
        bool blockActive = _block.activeSelf;
        HideBalloon();
        _block.SetActive(blockActive);
        // Clicks open after the show scale finishes (about 0.5 s) or after the 1 s wait, whichever
        // comes first; the hide scale started just above can also open them when it ends.
        _canClick = false;
        StartCoroutine(WaitAndDo(1, EnableClick));

        // Every caller removed Click from this event first, so it is held at most once.
        if (_clickEvent != null)
            _clickEvent.AddListener(Click);

        _activeBalloon = targetBalloon;
        _activeBalloon.GetComponentInChildren<Text>().text = text;

        StartCoroutine(DoScale(_showCurve));
    }

    private void EnableClick()
    {
        _canClick = true;
    }

    private IEnumerator DoScale(AnimationCurve curve)
    {
        var currentBalloon = _activeBalloon;
        var duration = 0.5f;
        var timer = 0f;
        while (timer < duration)
        {
            timer += Time.deltaTime;
            // Evaluates the curve at the elapsed fraction, 0 to 1 over 0.5 s.
            currentBalloon.localScale = Vector3.one * curve.Evaluate(timer / duration);
            yield return null;
        }

        // The last loop step can overshoot, e.g. timer 0.51 gives 1.02, so the final scale is set
        // from the curve at exactly 1.
        currentBalloon.localScale = Vector3.one * curve.Evaluate(1);
        _canClick = true;
    }

    private IEnumerator WaitAndDo(float duration, Action callback)
    {
        // Runs the callback once after duration seconds.
        yield return Yielders.Wait(duration);
        callback();
    }
}
