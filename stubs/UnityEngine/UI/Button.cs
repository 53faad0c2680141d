// Stand-in for UnityEngine.UI.Selectable, Button and Toggle: a click (OnPointerClick) calls what Unity's would.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField]
        private bool _interactable = true;

        [SerializeField]
        private Graphic _targetGraphic;

        public bool interactable
        {
            get { return _interactable; }
            set { _interactable = value; }
        }

        /// <summary>The graphic set in code, else the Graphic beside it (as the editor sets it when the component is added).</summary>
        public Graphic targetGraphic
        {
            get { return _targetGraphic != null ? _targetGraphic : GetComponent<Graphic>(); }
            set { _targetGraphic = value; }
        }

        /// <summary>Its own flag and the CanvasGroups above it, as Unity counts them.</summary>
        public virtual bool IsInteractable()
        {
            if (!_interactable)
            {
                return false;
            }
            for (Transform t = transform; t != null; t = t.parent)
            {
                bool ignoreParents = false;
                foreach (CanvasGroup group in t.gameObject.GetComponents<CanvasGroup>())
                {
                    if (!group.enabled)
                    {
                        continue;
                    }
                    if (!group.interactable)
                    {
                        return false;
                    }
                    ignoreParents |= group.ignoreParentGroups;
                }
                if (ignoreParents)
                {
                    break;
                }
            }
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [SerializeField]
        private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return _onClick; }
            set { _onClick = value; }
        }

        /// <summary>A left click on an active, interactable button invokes onClick.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            _onClick.Invoke();
        }

        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [SerializeField]
        private bool _isOn;

        [SerializeField]
        private ToggleEvent _onValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged
        {
            get { return _onValueChanged; }
            set { _onValueChanged = value; }
        }

        /// <summary>Setting a new value invokes onValueChanged with it.</summary>
        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value)
                {
                    return;
                }
                _isOn = value;
                _onValueChanged.Invoke(value);
            }
        }

        /// <summary>A left click on an active, interactable toggle flips isOn.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            isOn = !isOn;
        }

        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }
    }
}
