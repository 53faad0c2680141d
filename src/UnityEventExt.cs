using System;
using UnityEngine.Events;

/// <summary>
/// Serializable UnityEvents with a payload, which the inspector can't show in their generic form.
/// </summary>
public static class UnityEventExt
{
    [Serializable]
    public class IntEvent : UnityEvent<int>
    {
    }

    [Serializable]
    public class StringEvent : UnityEvent<string>
    {
    }

    [Serializable]
    public class PawnEvent : UnityEvent<EncounterPawn>
    {
    }
}
