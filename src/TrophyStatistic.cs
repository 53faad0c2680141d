using System;

/// <summary>
/// A statistic that trophies count on, and how its values are set.
/// </summary>
[Serializable]
public class TrophyStatistic
{
    [StatisticTag]
    public string Tag;

    public SetType SetType;
}
