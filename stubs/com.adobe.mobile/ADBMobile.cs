// Stand-in for the Adobe Mobile SDK's Unity plug-in (com.adobe.mobile.ADBMobile): keeps the states and actions it is given, with their context data, and sends them nowhere.
using System.Collections.Generic;

namespace com.adobe.mobile
{
    public static class ADBMobile
    {
        /// <summary>Every state tracked, in order (test-facing).</summary>
        public static readonly List<TrackedCall> States = new List<TrackedCall>();

        /// <summary>Every action tracked, in order (test-facing).</summary>
        public static readonly List<TrackedCall> Actions = new List<TrackedCall>();

        public static void TrackState(string state, Dictionary<string, object> contextData)
        {
            States.Add(new TrackedCall(state, contextData));
        }

        public static void TrackAction(string action, Dictionary<string, object> contextData)
        {
            Actions.Add(new TrackedCall(action, contextData));
        }

        /// <summary>Test only: nothing tracked yet.</summary>
        public static void ResetForTests()
        {
            States.Clear();
            Actions.Clear();
        }
    }

    /// <summary>A state or action with a copy of its context data (the stand-in's record, test-facing).</summary>
    public sealed class TrackedCall
    {
        public TrackedCall(string name, Dictionary<string, object> contextData)
        {
            Name = name;
            ContextData = contextData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(contextData);
        }

        public string Name { get; private set; }

        public Dictionary<string, object> ContextData { get; private set; }
    }
}
