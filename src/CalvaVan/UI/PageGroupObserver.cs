/*
 * Raises one UnityEvent when the group's current page moves into a configured list and another
 * when it moves out, with an option to swap the two. It follows the group's CurrentPageWillChange
 * event only while enabled, and fires only on transitions between listed and unlisted pages.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace CalvaVan.UI
{
    public class PageGroupObserver : MonoBehaviour
    {
        [SerializeField]
        private PageGroup _observedGroup;

        [SerializeField]
        private Page[] _activatePages;

        [Tooltip("Invert the callbacks so the ActivePages list becomes a list of pages that deactivate"), SerializeField]
        private bool _invert;

        [SerializeField]
        private UnityEvent _activatedEvent;

        [SerializeField]
        private UnityEvent _deactivatedEvent;

        private bool _active;
        private bool _wasActive;

        public UnityEvent ActivatedEvent { get { return _activatedEvent; } }
        public UnityEvent DeactivatedEvent { get { return _deactivatedEvent; } }

        private void OnEnable()
        {
            var currentPage = _observedGroup.CurrentPage;
            // Starts from the opposite of the current answer, so the call below fires exactly one
            // event. This syncs listeners with the group each time the observer is enabled.
            _wasActive = !_activatePages.Contains(currentPage);
            HandlePageWillShow(currentPage);

            _observedGroup.CurrentPageWillChange += HandlePageWillShow;
        }

        private void OnDisable()
        {
            _observedGroup.CurrentPageWillChange -= HandlePageWillShow;
        }

        private void HandlePageWillShow(Page page)
        {
            _active = _activatePages.Contains(page);
            // Moving between two listed pages, or between two unlisted ones, fires nothing.
            if (_wasActive != _active)
            {
                FireEvents(_active);
            }

            _wasActive = _active;
        }

        private void FireEvents(bool activate)
        {
            // XOR with _invert swaps the events. Entering the list with _invert set gives true ^
            // true = false and raises the deactivated event.
            var state = activate ^ _invert;
            if (state)
            {
                _activatedEvent.Invoke();
            }
            else
            {
                _deactivatedEvent.Invoke();
            }
        }
    }
}
