using UnityEngine;

/// <summary>
/// The game's progress events for analytics (tutorial steps, story quests); each event goes to the log.
/// </summary>
public static class DataAnalytics
{
    public static void SendEvent(string eventName)
    {
        Debug.Log("[ANALYTICS] " + eventName);
    }
}
