using System.Collections;
using SyradexSword;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The party's level and its progress to the next one, shown after a won encounter; a level gained shows
/// the level-up banner for a while.
/// </summary>
public class ExperienceBar : MonoBehaviour
{
    [SerializeField]
    private GameObject _container;

    [SerializeField]
    private Image _fill;

    [SerializeField]
    private TMP_Text _level;

    [SerializeField]
    private GameObject _rewardBanner;

    [SerializeField]
    private float _bannerDuration = 2f;

    private int _shownLevel;

    public bool IsShowingRewardBanner { get; private set; }

    public void Show()
    {
        _container.SetActive(true);
        _shownLevel = Player.Instance.Party.Level;
        Display();
    }

    /// <summary>
    /// Shows the party's experience now; the banner comes when the level rose since Show.
    /// </summary>
    public void UpdateProgress()
    {
        Party party = Player.Instance.Party;
        if (party.Level > _shownLevel)
        {
            _shownLevel = party.Level;
            StartCoroutine(ShowRewardBanner());
        }
        Display();
    }

    /// <summary>
    /// The fill is the share of the way from this level's experience to the next level's.
    /// </summary>
    private void Display()
    {
        Party party = Player.Instance.Party;
        float from = Balancing.GetRequiredExp(party.Level);
        float to = Balancing.GetRequiredExp(party.Level + 1);
        _fill.fillAmount = (party.Experience - from) / (to - from);
        _level.text = party.LevelDisplay;
    }

    private IEnumerator ShowRewardBanner()
    {
        IsShowingRewardBanner = true;
        _rewardBanner.SetActive(true);
        yield return Yielders.Wait(_bannerDuration);
        _rewardBanner.SetActive(false);
        IsShowingRewardBanner = false;
    }
}
