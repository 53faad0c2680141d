/*
 * Chooses one inner scheduler in the constructor, based on the platform the game runs on, and
 * passes every call and its result straight through. The choice is fixed for the object's
 * lifetime.
 */
using System;
using UnityEngine;

namespace Notifications
{
    /// <summary>
    /// The scheduler of the platform the game runs on: the Android one on Android, elsewhere one
    /// that only logs.
    /// </summary>
    public class NotificationScheduler : INotificationScheduler
    {
        private readonly INotificationScheduler _scheduler;

        public NotificationScheduler()
        {
            // Any platform but Android gets the null implementation. That includes the Unity
            // editor, whose platform value is an editor one even when the build target is Android.
            if (Application.platform == RuntimePlatform.Android)
            {
                _scheduler = new NotificationSchedulerAndroidImpl();
            }
            else
            {
                _scheduler = new NotificationSchedulerNullImpl();
            }
        }

        public int ScheduleNotification(DateTime time, string body, string title = "")
        {
            return _scheduler.ScheduleNotification(time, body, title);
        }

        public int ScheduleDailyNotification(DateTime time, string body, string title = "")
        {
            return _scheduler.ScheduleDailyNotification(time, body, title);
        }

        public void CancelAllNotifications()
        {
            _scheduler.CancelAllNotifications();
        }

        public void CancelNotification(int id)
        {
            _scheduler.CancelNotification(id);
        }

        public void RegisterNotifications()
        {
            _scheduler.RegisterNotifications();
        }
    }
}
