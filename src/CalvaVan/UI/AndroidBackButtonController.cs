/*
 * Collects back-button requests made during a frame and runs only the winning one in LateTick,
 * then clears the slot. Callers register either a callback or a GameObject that later receives a
 * synthesized pointer click. A new request replaces the pending one only if its priority is
 * strictly higher, so on equal priority the first caller wins.
 */
namespace CalvaVan.UI
{
    using System;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using Zenject;

    public class AndroidBackButtonController : ILateTickable, IAndroidBackButtonController
    {
        private int _currentPriority;
        private Action _currentAction;

        [Inject]
        public AndroidBackButtonController() {
            ClearAction();
        }

        public void LateTick() {
            if (null == _currentAction) {
                return;
            }

            // Execute the task
            _currentAction();
            // Clearing after running means each request fires only once, and the next frame starts
            // with an empty slot that accepts any priority.
            ClearAction();
        }

        public void SetBackEventObject(GameObject target, int priority) {
            // Example: with priority 5 pending, a request at 5 or 3 is dropped and one at 6
            // replaces it.
            if (priority <= _currentPriority && null != _currentAction) {
                return;
            }

            _currentPriority = priority;
            // The target is only captured here; it is clicked later, in LateTick.
            _currentAction = () => DoPointerClick(target);
        }

        public void SetBackEventObject(Action action, int priority) {
            if (priority <= _currentPriority && null != _currentAction) {
                return;
            }

            _currentPriority = priority;
            _currentAction = action;
        }

        private void ClearAction() {
            _currentPriority = int.MinValue;

            _currentAction = null;
        }

        private void DoPointerClick(GameObject gameObject) {
            PointerEventData eventData = new PointerEventData(EventSystem.current);
            ExecuteEvents.Execute(gameObject, eventData, ExecuteEvents.pointerClickHandler);
        }
    }
}
