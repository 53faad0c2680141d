/*
 * Records when the sword upgrade and item set purchase ads were last used, and tests whether a
 * cooldown of some hours has passed since then. The times persist as strings holding
 * DateTime.ToBinary values, because Archive stores only ints, floats and strings, and an Int64
 * does not fit an int.
 */
using System;

/// <summary>
/// Contains the time of the previously upgraded sword and ItemSets.
/// </summary>
public class IncentifiedAds : IArchivable
{
    #region Constructor

    public IncentifiedAds()
    {
        // Makes sure the ad is enabled from the start, by assigning a day before the current time
        try
        {
            DateTime serverDate = NetworkTime.GetTime();
            PreviousSwordUpgradeTime = serverDate - new TimeSpan(1, 0, 0, 0);
            PreviousItemSetPurchasedTime = serverDate - new TimeSpan(1, 0, 0, 0);
        }
        catch (Exception)
        {
            // Falls back to the device clock in UTC when the network time call throws.
            PreviousSwordUpgradeTime = DateTime.UtcNow - new TimeSpan(1, 0, 0, 0);
            PreviousItemSetPurchasedTime = DateTime.UtcNow - new TimeSpan(1, 0, 0, 0);
        }        
    }

    #endregion

    #region Properties

    public DateTime PreviousSwordUpgradeTime { get; set; }

    public DateTime PreviousItemSetPurchasedTime { get; set; }

    #endregion

    #region IArchivable members

    public void Load(Archive archive)
    {
        PreviousSwordUpgradeTime = ConvertFrom(archive.LoadStr("PreviousSwordUpgradeTime"));
        PreviousItemSetPurchasedTime = ConvertFrom(archive.LoadStr("PreviousItemSetPurchasedTime"));
    }

    private DateTime ConvertFrom(string str)
    {
        // The string must hold the Int64 written by Save; FromBinary restores both the ticks and
        // the DateTimeKind.
        long binDate = Convert.ToInt64(str);
        DateTime res = DateTime.FromBinary(binDate);
        return res;
    }

    public void Save(Archive archive)
    {
        archive.Save("PreviousSwordUpgradeTime", PreviousSwordUpgradeTime.ToBinary().ToString());
        archive.Save("PreviousItemSetPurchasedTime", PreviousItemSetPurchasedTime.ToBinary().ToString());
    }

    #endregion

    #region Functions

    public static bool HasTimePassed(DateTime lastTime, int hourDifference)
    {
        // True once the current time is at or after lastTime plus the hours; for example, lastTime
        // 10:00 with 24 hours becomes true at 10:00 the next day.
        DateTime deltaTime = lastTime.AddHours(hourDifference);
        double seconds = (deltaTime - DateTime.UtcNow).TotalSeconds;
        return seconds <= 0;
    }

    public static string GetTimeDifference(DateTime lastTime, int hourDifference)
    {
        DateTime deltaTime = lastTime.AddHours(hourDifference);
        TimeSpan timeDiff = (deltaTime - DateTime.UtcNow);

        // Uses the Hours, Minutes and Seconds components of the remaining time, so whole days are
        // not shown; 1 h 5 min 3 s left gives 01:05:03.
        return string.Format("{0:D2}:{1:D2}:{2:D2}", timeDiff.Hours, timeDiff.Minutes, timeDiff.Seconds);
    }

    #endregion
}
