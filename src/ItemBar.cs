using UnityEngine;

/// <summary>
/// The bottom bar's item panel, which holds the health items, and the button that opens it.
/// </summary>
public class ItemBar : MonoBehaviour
{
    [SerializeField]
    private GameObject _bar;

    [SerializeField]
    private GameObject _button;

    public bool IsHidden
    {
        get { return !_bar.activeSelf; }
    }

    public void SetVisible(bool value)
    {
        _bar.SetActive(value);
    }

    public void HideButton(bool value)
    {
        _button.SetActive(!value);
    }
}
