/*
 * Static entry point for a sword detail popup. Awake registers the instance and hides the panel,
 * and ShowPanel forwards to it only while an instance exists. Showing fills the graphics and
 * localized texts from the sword and its element type's info, marks the panel open and fires a
 * detail signal. Further shows are ignored until ClosePanel hides it, which deactivates the panel
 * object once the hide callback runs.
 */
using SyradexSword;
using SVGImporter;
using Miteza.Analytics;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class InfoPanel : MonoBehaviour {
    [SerializeField]
    private GameObject _panel;
    [SerializeField]
    private SVGImage _item;
    [SerializeField]
    private SVGImage _background;
    [SerializeField]
    private SVGImage _ability;
    [SerializeField]
    private SVGImage _typeIcon;
    [SerializeField]
    private TMPro.TMP_Text _header;
    [SerializeField]
    private TMPro.TMP_Text _abilityDescription;
    [SerializeField]
    private TMPro.TMP_Text _attack;

    private bool _isOpen;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so ShowPanel does nothing when no panel is alive.
    /// </summary>
    private static InfoPanel _instance;
    private MenuPanel _menuPanel;

    [Inject]
    private SwordDetailSignal.Trigger _swordDetailTrigger;

    private void Awake() {
        _instance = this;
        if (_panel.activeSelf) {
            _panel.SetActive(false);
        }

        _menuPanel = _panel.GetComponent<MenuPanel>();
    }

    private void OnDestroy() {
        _instance = null;
    }

    public static void ShowPanel(Sword sword) {
        if (_instance) {
            _instance.DoShowPanel(sword);
        }
    }

    private void DoShowPanel(Sword sword) {
        if (_isOpen) {
            return;
        }

        if (sword == null) {
            return;
        }
        // The open flag is set right after Show, so repeated requests during the animation return
        // early above.
        _menuPanel.Show(null, true);
        _isOpen = true;

        TypeInfo typeInfo = SwordCollection.Instance.GetInfoOfType(sword.ElementType);

        _item.vectorGraphics = sword.UiGraphic;
        _background.vectorGraphics = typeInfo.Background;
        _ability.vectorGraphics = sword.ActiveIcon;
        _typeIcon.vectorGraphics = typeInfo.GameIcon;
        _typeIcon.color = typeInfo.Color;

        TmpTextHelper.SetLocalizedText(_header, sword.Name);
        TmpTextHelper.SetLocalizedText(_abilityDescription, sword.ActiveDescription);
        _attack.text = sword.Attack.FormatBigNumber();

        SetSwordAnalytics(sword);
    }

    private void SetSwordAnalytics(Sword sword) {
        if (sword) {
            _swordDetailTrigger.Fire(sword, "ctn:surely_you_quest:sword detail");
        }
    }

    public void ClosePanel() {
        if (!_isOpen) {
            return;
        }

        _menuPanel.Hide(() => {
            _panel.SetActive(false);
        }, true);
        _isOpen = false;
    }
}
