/*
 * Displays a sword's level, name and ability in a panel. It also exposes its animator, the level
 * text position and the upgrade button to callers. HideAll blanks the texts and icon, and
 * ChangeState drives the MaskHide animator bool.
 */
using SVGImporter;
using UnityEngine;
using UnityEngine.UI;

public class PanelInfoContainer : MonoBehaviour {
    [SerializeField]
    private Animator _animator;

    [SerializeField]
    private TextLocalizer _levelLocalizer;
    [SerializeField]
    private Text _header;

    [SerializeField]
    private Text _primaryAbilityText;
    [SerializeField]
    private SVGImage _primaryIcon;

    [SerializeField]
    private Transform _levelText;
    [SerializeField]
    private Button _button;

    /// <summary>
    /// The hash is computed once, so SetBool avoids hashing the parameter name on each call.
    /// </summary>
    private readonly int _maskHideHash = Animator.StringToHash("MaskHide");

    public void UpdateSword(SyradexSword.Sword sword) {
        if (_levelLocalizer) {
            // The shown level is one higher than the stored Level, so a stored 0 displays as 1.
            _levelLocalizer.Localize(sword.Level + 1);
        }

        ChangeText(_primaryAbilityText, sword.ActiveDescription);
        ChangeText(_header, sword.Name);

        ChangeGraphic(_primaryIcon, sword.ActiveIcon);
    }

    public void HideAll() {
        ChangeText(_levelLocalizer.GetComponent<Text>(), string.Empty);
        ChangeText(_header, string.Empty);
        ChangeText(_primaryAbilityText, string.Empty);

        ChangeGraphic(_primaryIcon, null);
    }

    public void ChangeState(bool value) {
        _animator.SetBool(_maskHideHash, value);
    }

    public void SetTrigger(string trigger) {
        _animator.SetTrigger(trigger);
    }

    public Vector3 GetLevelTextLocation() {
        return _levelText.position;
    }

    public Button GetUpgradeButton() {
        return _button;
    }

    private void ChangeText(Text target, string text) {
        if (target) {
            target.text = text;
        }
    }
    private void ChangeGraphic(SVGImage svgTarget, SVGAsset svgGraphic) {
        if (svgTarget == null) {
            return;
        }
        // A null graphic is assigned as-is, which is how HideAll clears the icon; an unchanged one
        // is not reassigned.
        if (svgTarget.vectorGraphics != svgGraphic) {
            svgTarget.vectorGraphics = svgGraphic;
        }
    }
}
