/*
 * Schedules local notifications on Android through plugin calls. One-shot notifications go through
 * EtceteraAndroid with a delay in seconds; daily ones go through LocalNotification with a one-day
 * repeat and a fixed accent colour. Both take their id from GetNewId and return it to the caller.
 * Cancelling goes through EtceteraAndroid, and registration does nothing.
 */
using System;
using Prime31;
using UnityEngine.Android;
using UnityEngine;

namespace Notifications
{
    public class NotificationSchedulerAndroidImpl : INotificationScheduler
    {
        const int _secondsPerDay = 60 * 60 * 24;
        readonly Color32 _color = new Color32(9, 170, 150, 255);

        /// <summary>
        /// Logs the exception and returns 0 when scheduling throws, an id GetNewId never returns.
        /// </summary>
        public int ScheduleNotification(DateTime time, string body, string title = "")
        {
            try
            {
                var id = this.GetNewId();
                // The delay is measured from local now and cast to whole seconds, e.g. 90.7 s
                // becomes 90; a time in the past gives a negative delay.
                var wait = time - DateTime.Now;
                Debug.LogFormat("Notification {0} scheduled in {1}", id, wait.TotalSeconds);
                var notificationConfiguration = new AndroidNotificationConfiguration(
                    (long)wait.TotalSeconds, title, body, body)
                {
                    cancelsNotificationId = id
                };
                EtceteraAndroid.scheduleNotification(notificationConfiguration);
                return id;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }

            return 0;
        }

        /// <summary>
        /// Unlike ScheduleNotification this has no try/catch, so a plugin exception reaches the
        /// caller.
        /// </summary>
        public int ScheduleDailyNotification(DateTime time, string body, string title = "")
        {
            var id = this.GetNewId();
            var wait = time - DateTime.Now;
            Debug.LogFormat("Notification {0} scheduled in {1}", id, wait.TotalSeconds);
            LocalNotification.SendRepeatingNotification(id, wait, _secondsPerDay, title, body, _color);
            return id;
        }

        public void CancelAllNotifications()
        {
            EtceteraAndroid.cancelAllNotifications();
        }

        public void CancelNotification(int id)
        {
            EtceteraAndroid.cancelNotification(id);
        }

        public void RegisterNotifications()
        {

        }
    }
}
