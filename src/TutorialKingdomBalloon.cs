/*
 * Tutorial balloon on the kingdom screen that starts at zero scale, scales in with its localized
 * text on Show and out on Hide over 0.5 s, sending an analytics event each time.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class TutorialKingdomBalloon : MonoBehaviour
{
    [SerializeField] private TMP_Text _text;
    [SerializeField] private AnimationCurve _showCurve;
    [SerializeField] private AnimationCurve _hideCurve;

    private void Awake()
    {
        transform.localScale = Vector3.zero;
    }

    public void Show(string text)
    {
        TmpTextHelper.SetLocalizedText(_text, text);
        DataAnalytics.SendEvent("Tutorial-KingdomTextBalloonOpened");
        StartCoroutine(DoScale(_showCurve));
    }

    public void Hide()
    {
        DataAnalytics.SendEvent("Tutorial-TappedStoryQuestOnKingdom");
        StartCoroutine(DoScale(_hideCurve));
    }

    private IEnumerator DoScale(AnimationCurve curve)
    {
        var timer = 0f;
        var duration = 0.5f;
        while (timer < duration)
        {
            timer += Time.deltaTime;
            transform.localScale = Vector3.one * curve.Evaluate(timer / duration);
            yield return null;
        }

        // Set from the last fraction reached, which may pass 1, e.g. 0.51 / 0.5 = 1.02.
        transform.localScale = Vector3.one * curve.Evaluate(timer / duration);
    }
}
