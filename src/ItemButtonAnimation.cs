using UnityEngine;

/// <summary>
/// Makes the item button call for attention while a hero's health is low, the time to use an item.
/// </summary>
public class ItemButtonAnimation : MonoBehaviour
{
    [SerializeField]
    private Animator _animator;

    /// <summary>
    /// Health fraction at or below which the button calls.
    /// </summary>
    [SerializeField, Range(0, 1)]
    private float _lowHealth = 0.3f;

    private readonly int _actionHash = Animator.StringToHash("Action");

    /// <summary>
    /// Takes the lowest health of the heroes, as a fraction; a disabled button stays quiet.
    /// </summary>
    public void UpdateActionTime(float health)
    {
        if (enabled)
        {
            _animator.SetBool(_actionHash, health <= _lowHealth);
        }
    }
}
