using UnityEngine;

/// <summary>
/// Tells a returning player how long they were away; when the talk is done, a sword may be upgraded
/// for the time away, else the recap closes.
/// </summary>
public class DialogueRecapController : DialogueBaseController
{
    [SerializeField]
    private DialogueCharacter _character;

    private RecapController _recap;

    public void Show(RecapController recap, int hours)
    {
        _recap = recap;
        gameObject.SetActive(true);
        _character.Show(Localizer.Localize("[recap_time_away]", hours), true);
    }

    public override void Continue()
    {
        Complete();
    }

    public override void Complete()
    {
        _character.Hide();
        if (_recap.UpdateSword())
        {
            _recap.UpgradeRandomSword();
        }
        else
        {
            _recap.CloseRecap();
        }
    }
}
