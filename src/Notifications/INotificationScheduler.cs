using System;

namespace Notifications
{
    /// <summary>
    /// Schedules and cancels the device's local notifications; the schedule calls return the
    /// notification's id.
    /// </summary>
    public interface INotificationScheduler
    {
        int ScheduleNotification(DateTime time, string body, string title = "");

        int ScheduleDailyNotification(DateTime time, string body, string title = "");

        void CancelAllNotifications();

        void CancelNotification(int id);

        void RegisterNotifications();
    }
}
