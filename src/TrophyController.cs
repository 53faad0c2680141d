/*
 * Tracks named statistics and the trophies tied to them. Awake registers a completion listener on
 * every trophy and zeroes every statistic; SetValue then combines a value into its statistic by
 * that statistic's set type and passes the new total to each active trophy watching it. A
 * completing trophy reports back by title, leaves the active list and triggers a notification,
 * while Load and Save persist the totals and each trophy's completed flag.
 */
using System;
using System.Collections.Generic;
using SyradexSword;
using UnityEngine;

public class TrophyController : MonoBehaviour, IArchivable
{
    [SerializeField]
    private TrophyStatistics _trophyStatistics;

    [SerializeField]
    private TrophyNotification _trophyNotification;

    [SerializeField]
    private Trophy[] _trophies;

    /// <summary>
    /// Trophies that can still progress; completed ones are removed, on completion or when loaded
    /// as completed.
    /// </summary>
    private List<Trophy> _activeTrophies;
    private Dictionary<string, float> _values = new Dictionary<string, float>();

    public static TrophyController Instance { get; private set; }

    public Trophy[] Trophies { get { return _trophies; } }

    private void Awake()
    {
        if (Instance != null)
        {
            throw new Exception("Multiple instances of singleton TrophyController.");
        }
        Instance = this;

        InitializeTrophies();
        InitializeStats();
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    public void Load(Archive archive)
    {
        TrophyStatistic[] statistics = _trophyStatistics.Statistics;
        for (int i = 0; i < statistics.Length; i++)
        {
            string valueTag = statistics[i].Tag;
            _values[valueTag] = archive.LoadFloat(valueTag, 0f);
        }

        for (int i = 0; i < _trophies.Length; i++)
        {
            // Completion is stored as 1 or 0 under the trophy's title; trophies loaded as
            // completed lose their listeners and stop receiving updates.
            _trophies[i].Initialize(archive.LoadInt(_trophies[i].Title, 0) == 1);
            if (_trophies[i].IsCompleted)
            {
                _trophies[i].OnComplete.RemoveAllListeners();
                _activeTrophies.Remove(_trophies[i]);
            }
        }
    }

    public void Save(Archive archive)
    {
        foreach (var pair in _values)
        {
            archive.Save(pair.Key, pair.Value);
        }

        for (int i = 0; i < _trophies.Length; i++)
        {
            // Titles share the archive key space with statistic tags, so each must differ from all
            // the others.
            archive.Save(_trophies[i].Title, _trophies[i].IsCompleted ? 1 : 0);
        }
    }

    public void SetValue(string statisticTag, float value)
    {
        if (!_values.ContainsKey(statisticTag))
        {
            Debug.LogErrorFormat("Statistic tag [{0}] does not exist", statisticTag);
            return;
        }

        // Example: an Add statistic at 10 given 5 becomes 15; a ReplaceIfGreater statistic at 7
        // given 5 stays 7 and no trophy is updated.
        bool shouldUpdateTrophies = false;
        switch (GetSetTypeOf(statisticTag))
        {
            case SetType.Add:
                shouldUpdateTrophies = true;
                _values[statisticTag] += value;
                break;
            case SetType.Replace:
                shouldUpdateTrophies = true;
                _values[statisticTag] = value;
                break;
            case SetType.ReplaceIfGreater:
                if (_values[statisticTag] < value)
                {
                    shouldUpdateTrophies = true;
                    _values[statisticTag] = value;
                }
                break;
        }
        if (shouldUpdateTrophies)
        {
            UpdateTrophies(statisticTag);
        }
    }

    public string GetProgress(Trophy trophy)
    {
        if (trophy.SingleProgress)
        {
            return trophy.IsCompleted ? "1/1" : "0/1";
        }

        // Indexing _values requires the trophy's StatisticTag to be a defined statistic; the shown
        // value is clamped, so 150 against a goal of 100 reads as 100/100.
        return string.Format("{0}/{1}",
            Mathf.Clamp(_values[trophy.StatisticTag], 0f, trophy.CompleteValue).FormatBigNumber(),
            trophy.CompleteValue.FormatBigNumber());
    }

    public void ResetValue(string statisticTag)
    {
        if (!_values.ContainsKey(statisticTag))
        {
            Debug.LogErrorFormat("Statistic tag [{0}] does not exist", statisticTag);
            return;
        }

        // The reset ignores the set type, so even a ReplaceIfGreater statistic drops to 0 and its
        // trophies receive the 0.
        _values[statisticTag] = 0;
        UpdateTrophies(statisticTag);
    }

    public void ShowNotifications(bool clickable = true)
    {
        _trophyNotification.ShowNotifications(clickable);
    }

    private void OnTrophyComplete(string trophyName)
    {
        // The listener receives the trophy's title, which is looked up among active trophies
        // before removal and notification.
        var trophy = GetTrophyByName(trophyName);
        _activeTrophies.Remove(trophy);

        UnlockNotification(trophy);
    }

    private void UnlockNotification(Trophy trophy)
    {
        _trophyNotification.UnlockNotification(trophy);
    }

    private Trophy GetTrophyByName(string trophyName)
    {
        for (int i = 0; i < _activeTrophies.Count; i++)
        {
            if (_activeTrophies[i].Title.Equals(trophyName))
            {
                return _activeTrophies[i];
            }
        }

        return null;
    }

    private void InitializeTrophies()
    {
        _activeTrophies = new List<Trophy>(_trophies);
        for (int i = 0; i < _activeTrophies.Count; i++)
        {
            _activeTrophies[i].OnComplete.AddListener(OnTrophyComplete);
        }
    }

    private void InitializeStats()
    {
        TrophyStatistic[] stats = _trophyStatistics.Statistics;
        // Rebuilt with each defined tag at 0; Add throws if two statistics share a tag.
        _values = new Dictionary<string, float>(stats.Length);
        for (int i = 0; i < stats.Length; i++)
        {
            _values.Add(stats[i].Tag, 0);
        }
    }

    private SetType GetSetTypeOf(string statisticTag)
    {
        TrophyStatistic[] stats = _trophyStatistics.Statistics;
        for (int i = 0; i < stats.Length; i++)
        {
            if (stats[i].Tag.Equals(statisticTag))
            {
                return stats[i].SetType;
            }
        }

        Debug.LogErrorFormat("No setType found for {0}", statisticTag);
        // An unknown tag logs an error and is treated as Add.
        return SetType.Add;
    }

    private void UpdateTrophies(string statisticTag)
    {
        // Only active trophies get updates; completed ones are skipped. A copy is walked, as a
        // trophy that completes leaves the active list.
        Trophy[] trophies = _activeTrophies.ToArray();
        for (int i = 0; i < trophies.Length; i++)
        {
            if (trophies[i].StatisticTag.Equals(statisticTag))
            {
                // Trophies receive the statistic's running total, not the value passed to
                // SetValue.
                trophies[i].UpdateValue(_values[statisticTag]);
            }
        }
    }
}
