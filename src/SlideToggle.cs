using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// An on/off switch: a tap flips it and tells its listeners the new value.
/// </summary>
public class SlideToggle : MonoBehaviour, IPointerClickHandler
{
    #region Fields

    [SerializeField]
    private bool _isOn = true;

    [SerializeField]
    private UnityEvent<bool> _onValueChanged = new UnityEvent<bool>();

    #endregion

    #region Properties

    public UnityEvent<bool> OnValueChanged
    {
        get { return _onValueChanged; }
    }

    #endregion

    #region Functions

    /// <summary>
    /// Sets the switch; listeners hear of it only when notify is set.
    /// </summary>
    public void Set(bool value, bool notify)
    {
        _isOn = value;
        if (notify)
        {
            _onValueChanged.Invoke(value);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Set(!_isOn, true);
    }

    #endregion
}
