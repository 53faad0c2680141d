/*
 * Scheduler that only logs: every call writes a coloured console message and schedules nothing.
 * Scheduling returns a random id in [0, int.MaxValue) that is not recorded, so ids can repeat or
 * be 0.
 */
using System;
using UnityEngine;

namespace Notifications
{ 
    public class NotificationSchedulerNullImpl : INotificationScheduler
    {
        public int ScheduleNotification(DateTime time, string body, string title = "")
        {
            // The {2:T} format prints only the time of day, so the date of the scheduled time does
            // not appear.
            Debug.LogFormat("<color=#0ff>Notification <i>`{0}: {1}`</i> scheduled at {2:T}</color>", title, body, time);
            return UnityEngine.Random.Range(0, int.MaxValue);
        }

        public int ScheduleDailyNotification(DateTime time, string body, string title = "")
        {
            Debug.LogFormat("<color=#ff0>Daily Notification <i>`{0}: {1}`</i> scheduled at {2:T}</color>", title, body, time);
            return UnityEngine.Random.Range(0, int.MaxValue);
        }

        public void CancelAllNotifications()
        {
            Debug.LogFormat("<color=#ff0><b>All notifications cancelled</b></color>");
        }

        public void CancelNotification(int id)
        {
            Debug.LogFormat("<color=#ff0><b>All notifications cancelled</b></color>");
        }

        public void RegisterNotifications() { }
    }
}
