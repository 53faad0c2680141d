/*
 * Turns a press and release on one object into a click event, but only for a short tap that stays
 * nearly in place. The press is recorded in time and screen position, and on release both are
 * checked against limits before the event fires.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class InteractiveMapElement : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField]
    UnityEvent _onClick = new UnityEvent();

    readonly float _maxTapTime = 0.5f;
    readonly float _maxMovementOffset = 0.4f;
    readonly float _defaultDpi = 160f;

    float _maxMovementPixels;
    float _pressDownTime;
    Vector2 _pressDownPosition;

    public UnityEvent OnClick
    {
        get { return _onClick; }
    }

    void Start()
    {
        // Converts 0.4 cm to pixels via dpi/2.54. Where Screen.dpi is unknown (0), Android's
        // baseline of 160 dpi is taken, so taps still pass the distance check.
        _maxMovementPixels = Mathf.Round(_maxMovementOffset*((Screen.dpi > 0f ? Screen.dpi : _defaultDpi)/2.54f));
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        _pressDownTime = Time.time;
        _pressDownPosition = eventData.position;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (Time.time - _pressDownTime < _maxTapTime)
        {
            // Example: at 326 dpi the limit is round(0.4 * 326 / 2.54) = 51 pixels. A release 60
            // pixels from the press is taken as a drag and does not fire the event.
            if (Vector2.Distance(eventData.position, _pressDownPosition) < _maxMovementPixels)
            {
                if (_onClick != null)
                {
                    _onClick.Invoke();
                }
            }
        }
    }
}
