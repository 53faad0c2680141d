/*
 * Hands out notification ids from a counter saved in PlayerPrefs, so ids keep rising across
 * sessions; the first call returns 1.
 */
using UnityEngine;

namespace Notifications
{
    public static class INotificationSchedulerExt
    {
        private const string _idKey = "NotificationId";
        public static int GetNewId(this INotificationScheduler scheduler)
        {
            var id = PlayerPrefs.GetInt(_idKey, 0);
            PlayerPrefs.SetInt(_idKey, ++id % int.MaxValue);
            PlayerPrefs.Save();

            return id;
        }
    }
}
