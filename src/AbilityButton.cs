using SyradexSword;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The ability button: the active hero's hits charge the ability up to the player's threshold, twice as
/// fast with the stronger element, and the button shows the charge and opens once it is full.
/// </summary>
public class AbilityButton : MonoBehaviour
{
    private const float StrongerElementFactor = 2f;

    [SerializeField]
    private Image _fill;

    [SerializeField]
    private Button _button;

    private UnityEvent _onAbilityReady = new UnityEvent();

    /// <summary>
    /// The hit that fills the charge.
    /// </summary>
    public UnityEvent OnAbilityReady
    {
        get { return _onAbilityReady; }
    }

    private void Start()
    {
        UpdateCharge();
    }

    public void IncreaseAbilityCharge(float increase, bool hasStrongerElement)
    {
        Player player = Player.Instance;
        bool wasReady = player.AbilityCharge >= player.AbilityChargeThreshold;
        if (hasStrongerElement)
        {
            increase *= StrongerElementFactor;
        }
        player.AbilityCharge = Mathf.Min(player.AbilityCharge + increase, player.AbilityChargeThreshold);
        UpdateCharge();
        if (!wasReady && player.AbilityCharge >= player.AbilityChargeThreshold)
        {
            _onAbilityReady.Invoke();
        }
    }

    /// <summary>
    /// A cancelled ability keeps its charge: the button shows it full again.
    /// </summary>
    public void Refill()
    {
        UpdateCharge();
    }

    /// <summary>
    /// After a used ability the charge starts over from what is left, nothing.
    /// </summary>
    public void ResetCooldown()
    {
        UpdateCharge();
    }

    private void UpdateCharge()
    {
        Player player = Player.Instance;
        _fill.fillAmount = player.AbilityCharge / player.AbilityChargeThreshold;
        _button.interactable = player.AbilityCharge >= player.AbilityChargeThreshold;
    }
}
