using System.Collections;
using UnityEngine;

/// <summary>
/// Shows the reward banners of the kingdom map, such as the one for a completed story quest, for a while.
/// </summary>
public class RewardBannerLoader : MonoBehaviour
{
    [SerializeField]
    private GameObject _questCompleteBanner;

    [SerializeField]
    private float _duration = 3f;

    private void Awake()
    {
        _questCompleteBanner.SetActive(false);
    }

    public void ShowQuestComplete()
    {
        StartCoroutine(Show(_questCompleteBanner));
    }

    private IEnumerator Show(GameObject banner)
    {
        banner.SetActive(true);
        yield return Yielders.Wait(_duration);
        banner.SetActive(false);
    }
}
