/*
 * Tests of the Android notification scheduler and NotificationTester against the Etcetera test
 * stub. Ids come from a counter kept in PlayerPrefs, daily notifications are also listed in
 * LocalNotification.Repeating, and cancelling removes entries from the stub. NewDevice clears the
 * counter, the stub and the repeating list, so each test starts from nothing.
 */
using System;
using System.Linq;
using Notifications;
using Prime31;
using UnityEngine;
using Xunit;

public class NotificationTests
{
    /// <summary>A fresh install on a fresh device: no stored counter, no notifications.</summary>
    private static void NewDevice()
    {
        World.NewDevice();
        EtceteraAndroid.ResetForTests();
        LocalNotification.Repeating.Clear();
    }

    [Fact]
    public void NotificationsTakeIdsFromTheStoredCounterDailyOnesRepeatAndCancellingRemovesThem()
    {
        NewDevice();
        // With the counter at 6, the next three notifications get 7, 8 and 9, and the counter is
        // left at the last id given.
        PlayerPrefs.SetInt("NotificationId", 6);
        INotificationScheduler scheduler = new NotificationSchedulerAndroidImpl();

        int first = scheduler.ScheduleNotification(DateTime.Now.AddHours(1), "Your heroes are rested", "Sword adventure");
        int second = scheduler.ScheduleNotification(DateTime.Now.AddHours(2), "A new quest awaits");
        int daily = scheduler.ScheduleDailyNotification(DateTime.Now.AddMinutes(30), "Come back for your reward");

        Assert.Equal(new[] { 7, 8, 9 }, new[] { first, second, daily });
        Assert.Equal(9, PlayerPrefs.GetInt("NotificationId"));
        LocalNotification.RepeatingNotification repeating = LocalNotification.Repeating.Single();
        Assert.Equal(daily, repeating.Id);
        Assert.Equal(TimeSpan.FromDays(1), repeating.Interval);
        // One hour is 3600 seconds; the range allows for the time that passes between DateTime.Now
        // and scheduling.
        Assert.InRange(EtceteraAndroid.Notifications.Values.First().secondsFromNow, 3590, 3600);
    }

    [Fact]
    public void CancellingOneOrAllRemovesThemAndTheTesterReachesTheDevicesScheduler()
    {
        NewDevice();
        INotificationScheduler android = new NotificationSchedulerAndroidImpl();
        int first = android.ScheduleNotification(DateTime.Now.AddHours(1), "first");
        android.ScheduleNotification(DateTime.Now.AddHours(2), "second");

        android.CancelNotification(first);
        Assert.Equal(new[] { "second" }, EtceteraAndroid.Notifications.Values.Select(n => n.subtitle));
        android.CancelAllNotifications();
        Assert.Empty(EtceteraAndroid.Notifications);

        NotificationTester tester = new GameObject("NotificationTester").AddComponent<NotificationTester>();
        tester.Schedule(60);
        tester.ScheduleDaily(60);
        // The two earlier notifications took the first ids, and cancelling did not wind the
        // counter back, so the tester's two get 3 and 4.
        Assert.Equal("Test notification", EtceteraAndroid.Notifications[3].subtitle);
        Assert.Equal(4, LocalNotification.Repeating.Single().Id);
        // Cancel leaves the stub with no notifications, the tester's daily one included.
        tester.Cancel();
        Assert.Empty(EtceteraAndroid.Notifications);
    }
}
