/*
 * Shows a duff's icon with a radial fill that drains over the duff's duration. SetDuff shows it
 * only when the duff has an icon and resets the timer. UpdateTimer takes elapsed time, sets the
 * fill to one minus elapsed over duration (3 of 4 seconds leaves 0.25), and hides it once elapsed
 * exceeds duration. A duration of zero stops updates.
 */
using UnityEngine;
using UnityEngine.UI;
using SVGImporter;

public class DuffIndicator : MonoBehaviour
{
    [SerializeField]
    private GameObject _container;

    [SerializeField]
    private Image _radial;

    [SerializeField]
    private SVGImage _icon;

    private RectTransform _transform;

    private float _timer;

    private float _duration;

    private void Start()
    {
        _transform = GetComponent<RectTransform>();
    }

    public bool DuffIsActive
    {
        get
        {
            return _container.activeSelf;
        }
    }

    public void UpdateTimer(float timer)
    {
        if (_duration > 0f)
        {
            _timer = timer;

            if (_timer > _duration)
            {
                _duration = 0f;
                SetVisible(false);
            }
            else
            {
                _radial.fillAmount = 1f - (_timer / _duration);
            }
        }
    }

    public void SetPosition(Vector3 position)
    {
        _transform.position = position;
    }

    public void SetVisible(bool value)
    {
        _container.SetActive(value);
    }

    public void SetDuff(Duff duff)
    {
        SetVisible(duff.Icon != null);

        _icon.vectorGraphics = duff.Icon;

        _duration = duff.Duration;
        _timer = 0f;
    }
}
