// Stand-in for Agasper's Unity Android Notifications plug-in (global LocalNotification): keeps the repeating notifications it is given, as a device would, without showing them.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
    /// <summary>Every repeating notification sent, in order (test-facing).</summary>
    public static readonly List<RepeatingNotification> Repeating = new List<RepeatingNotification>();

    /// <summary>Schedules a notification first shown after the delay, then every timeout seconds; it replaces one with the same id.</summary>
    public static void SendRepeatingNotification(int id, TimeSpan delay, long timeout, string title, string message, Color32 bgColor)
    {
        Repeating.RemoveAll(n => n.Id == id);
        Repeating.Add(new RepeatingNotification(id, TimeSpan.FromSeconds(timeout)));
    }

    /// <summary>A repeating notification sent to LocalNotification: its id and interval (the stand-in's record, test-facing).</summary>
    public sealed class RepeatingNotification
    {
        public RepeatingNotification(int id, TimeSpan interval)
        {
            Id = id;
            Interval = interval;
        }

        public int Id { get; private set; }

        public TimeSpan Interval { get; private set; }
    }
}
