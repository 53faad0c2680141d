/*
 * Shows and hides a sword's active-ability name and description by filling two text fields and
 * firing the Animator's "In" and "Out" triggers.
 */
using UnityEngine;
using UnityEngine.UI;

public class AbilityBarAnimation : MonoBehaviour
{
    [SerializeField] TextLocalizer _title;
    [SerializeField] TextLocalizer _description;

    Animator _animator;
    /// <summary>
    /// Trigger names are hashed once here, so Show and Hide skip the string lookup.
    /// </summary>
    int _inHash = Animator.StringToHash("In");
    int _outHash = Animator.StringToHash("Out");

    void Awake()
    {
        // The Animator must sit on this GameObject.
        _animator = GetComponent<Animator>();
    }

    public void Show(EncounterSword encounterSword)
    {
        var sword = encounterSword.Sword;

        // Text is filled before the trigger, so the panel animates in with the current content.
        SetInfo(sword.ActiveName, sword.ActiveDescription);
        _animator.SetTrigger(_inHash);
    }

    public void SetInfo(string activeAbility, string activeDescription)
    {
        _title.DynamicText = activeAbility;
        _description.DynamicText = activeDescription;
    }

    public void Hide()
    {
        _animator.SetTrigger(_outHash);
    }
}
