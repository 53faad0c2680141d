using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Something in a battle the player taps, such as a hero; a tap fires OnClick while the element is enabled.
/// </summary>
public class ClickElement : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private UnityEvent _onClick = new UnityEvent();

    public UnityEvent OnClick
    {
        get { return _onClick; }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        _onClick.Invoke();
    }
}
