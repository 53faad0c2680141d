using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a pawn's health as the fill of an image and follows it every frame.
/// </summary>
public class HealthBar : MonoBehaviour
{
    [SerializeField]
    private GameObject _container;

    [SerializeField]
    private Image _fill;

    private EncounterPawn _pawn;

    public void SetPawn(EncounterPawn pawn)
    {
        _pawn = pawn;
        UpdateFill();
    }

    public void SetVisible(bool value)
    {
        _container.SetActive(value);
    }

    private void Update()
    {
        UpdateFill();
    }

    private void UpdateFill()
    {
        // A pawn removed from the field compares equal to null, and its bar keeps the last value.
        if (_pawn != null)
        {
            _fill.fillAmount = _pawn.Health;
        }
    }
}
