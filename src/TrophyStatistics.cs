using UnityEngine;

/// <summary>
/// The statistics that exist; a tag missing here can't be set.
/// </summary>
[CreateAssetMenu]
public class TrophyStatistics : ScriptableObject
{
    [SerializeField]
    private TrophyStatistic[] _statistics;

    public TrophyStatistic[] Statistics
    {
        get { return _statistics; }
    }
}
