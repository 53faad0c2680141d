// Stand-in for Prime31 Etcetera for Android (Prime31.EtceteraAndroid): keeps the notifications and shares it is given, as a device would, without showing them.
using System.Collections.Generic;

namespace Prime31
{
    public static class EtceteraAndroid
    {
        private static int _lastId;

        /// <summary>The scheduled notifications not yet cancelled, by the id scheduleNotification returned (test-facing).</summary>
        public static readonly Dictionary<int, AndroidNotificationConfiguration> Notifications = new Dictionary<int, AndroidNotificationConfiguration>();

        /// <summary>Every share asked for, in order (test-facing).</summary>
        public static readonly List<ShareRequest> Shares = new List<ShareRequest>();

        /// <summary>Keeps the notification; returns its new id, by which cancelNotification cancels it.</summary>
        public static int scheduleNotification(AndroidNotificationConfiguration config)
        {
            int id = ++_lastId;
            Notifications[id] = config;
            return id;
        }

        /// <summary>Cancels the notification with the id scheduleNotification returned; an unknown id does nothing.</summary>
        public static void cancelNotification(int notificationId)
        {
            Notifications.Remove(notificationId);
        }

        public static void cancelAllNotifications()
        {
            Notifications.Clear();
        }

        /// <summary>Test only: a fresh device, with no notifications or shares, whose ids start again at 1.</summary>
        public static void ResetForTests()
        {
            _lastId = 0;
            Notifications.Clear();
            Shares.Clear();
        }

        /// <summary>Records the share (a device would open its share sheet).</summary>
        public static void shareWithNativeShareIntent(string text, string subject, string chooserTitle, string pathToImage = null)
        {
            Shares.Add(new ShareRequest(text, subject));
            UnityEngine.Debug.Log("EtceteraAndroid: share \"" + subject + "\" (" + (text == null ? 0 : text.Length) + " characters)");
        }
    }

    /// <summary>A share asked of EtceteraAndroid: its text and subject (the stand-in's record, test-facing).</summary>
    public sealed class ShareRequest
    {
        public ShareRequest(string text, string subject)
        {
            Text = text;
            Subject = subject;
        }

        public string Text { get; private set; }

        public string Subject { get; private set; }
    }
}
