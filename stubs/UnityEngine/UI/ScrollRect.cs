// Stand-in for UnityEngine.UI.ScrollRect: holds its content, position and velocity; a new position invokes onValueChanged.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [SerializeField]
        private ScrollRectEvent _onValueChanged = new ScrollRectEvent();

        private Vector2 _normalizedPosition = new Vector2(0f, 1f);

        public RectTransform content { get; set; }

        public Vector2 velocity { get; set; }

        public ScrollRectEvent onValueChanged
        {
            get { return _onValueChanged; }
            set { _onValueChanged = value; }
        }

        /// <summary>0 to 1 on each axis (0 is left and bottom); a change invokes onValueChanged with the new value.</summary>
        public Vector2 normalizedPosition
        {
            get { return _normalizedPosition; }
            set
            {
                if (_normalizedPosition.x == value.x && _normalizedPosition.y == value.y)
                {
                    return;
                }
                _normalizedPosition = value;
                _onValueChanged.Invoke(value);
            }
        }

        public float verticalNormalizedPosition
        {
            get { return _normalizedPosition.y; }
            set { normalizedPosition = new Vector2(_normalizedPosition.x, value); }
        }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }
    }
}
