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

    public abstract class AbstractEventData
    {
        public virtual bool used { get; private set; }

        public virtual void Use()
        {
            used = true;
        }

        public virtual void Reset()
        {
            used = false;
        }
    }

    public class BaseEventData : AbstractEventData
    {
        private readonly EventSystem _eventSystem;

        /// <summary>The event system may be null (no EventSystem in the scene).</summary>
        public BaseEventData(EventSystem eventSystem)
        {
            _eventSystem = eventSystem;
        }

        public EventSystem eventSystem
        {
            get { return _eventSystem; }
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public InputButton button { get; set; }

        public Vector2 position { get; set; }

        public Vector2 delta { get; set; }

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
