using System.Collections;
using System.Collections.Generic;
using SyradexSword;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Queues the trophies unlocked during play and shows them one at a time when asked; each notice
/// stays for a while, or until it is tapped when tapping is allowed.
/// </summary>
public class TrophyNotification : MonoBehaviour
{
    #region Fields

    [SerializeField]
    private GameObject _panel;

    [SerializeField]
    private TMP_Text _title;

    [SerializeField]
    private Button _button;

    [SerializeField]
    private float _showTime = 3f;

    private readonly Queue<Trophy> _unlocked = new Queue<Trophy>();
    private bool _tapped;

    #endregion

    #region MonoBehaviour

    private void Awake()
    {
        _panel.SetActive(false);
        _button.onClick.AddListener(() => _tapped = true);
    }

    #endregion

    #region Functions

    public void UnlockNotification(Trophy trophy)
    {
        _unlocked.Enqueue(trophy);
    }

    public void ShowNotifications(bool clickable)
    {
        _button.interactable = clickable;
        StartCoroutine(ShowQueued());
    }

    private IEnumerator ShowQueued()
    {
        while (_unlocked.Count > 0)
        {
            _title.text = Localizer.Localize(_unlocked.Dequeue().Title);
            _panel.SetActive(true);
            _tapped = false;
            float shownAt = Time.time;
            yield return new WaitUntil(() => _tapped || Time.time - shownAt >= _showTime);
            _panel.SetActive(false);
        }
    }

    #endregion
}
