// Stand-in for UnityEngine.EventSystems.EventSystem and the event data it hands to handlers (BaseEventData, PointerEventData).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> _enabledSystems = new List<EventSystem>();

        /// <summary>The latest event system enabled and still enabled, else null.</summary>
        public static EventSystem current
        {
            get { return _enabledSystems.Count > 0 ? _enabledSystems[_enabledSystems.Count - 1] : null; }
        }

        internal static void Reset()
        {
            _enabledSystems.Clear();
        }

        protected virtual void OnEnable()
        {
            _enabledSystems.Remove(this);
            _enabledSystems.Add(this);
        }

        protected virtual void OnDisable()
        {
            _enabledSystems.Remove(this);
        }
    }

    public class BaseEventData
    {
        /// <summary>The event system may be null (no EventSystem in the scene); nothing reads it back, so it is not kept.</summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public InputButton button { get; set; }

        public Vector2 position { get; set; }

        public Vector2 pressPosition { get; set; }

        public GameObject pointerDrag { get; set; }

        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }
    }
}
