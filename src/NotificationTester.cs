/*
 * Drives a NotificationScheduler created in Awake, using the serialized text and title. Start
 * cancels every pending notification. The public methods schedule a notification a given number of
 * seconds from local now, once or daily, or cancel them all. The ids the scheduler returns are
 * discarded.
 */
using System;
using Notifications;
using UnityEngine;

public class NotificationTester:MonoBehaviour
{
    private NotificationScheduler _notifications;
    [SerializeField] private string _notificationText = "Test notification";
    [SerializeField] private string _notificationTitle = "Test title!";

    void Awake()
    {
        _notifications = new NotificationScheduler();
    }

    void Start()
    {
        _notifications.CancelAllNotifications();
    }

    public void ScheduleDaily(int seconds)
    {
        var time = DateTime.Now + TimeSpan.FromSeconds(seconds);
        _notifications.ScheduleDailyNotification(
            time, 
            _notificationText,
            _notificationTitle);
    }
	
	public void Schedule(int seconds)
    {
        var time = DateTime.Now + TimeSpan.FromSeconds(seconds);
        _notifications.ScheduleNotification(
            time, 
            _notificationText,
            _notificationTitle);
    }

    public void Cancel()
    {
        _notifications.CancelAllNotifications();
    }
}
