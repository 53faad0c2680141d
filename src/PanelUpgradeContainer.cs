/*
 * Upgrade slot for either the primary or secondary sword. It stores the inventory it is shown with
 * and enables the button only when the player's splints cover the sword's level cost. It shows
 * that cost and the attack gain of the next level, and on click asks the inventory to upgrade the
 * matching sword.
 */
using SyradexSword;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PanelUpgradeContainer : MonoBehaviour {
    private enum SwordOrder {
        Primary,
        Secondary
    }

    [SerializeField]
    private SwordOrder _sword;

    [SerializeField]
    private TMP_Text _nextAttackValue;

    [SerializeField]
    private Button _upgradeButton;

    private PlayerInventory _inventory;

    private void Start() {
        _upgradeButton.onClick.AddListener(UpgradeSword);
    }

    public void UpdateSword(Sword sword, PlayerInventory inventory) {
        _inventory = inventory;
        if (sword) {
            _upgradeButton.interactable = Player.Instance.Splints >=  sword.LevelSplints;
            SetButtonText(sword.LevelSplints.FormatCurrency());
            // Shows the gain, not the total: for example, attack 120 upgrading to 150 displays 30.
            float nextValue = sword.GetUpgradedAttackValue() - sword.Attack;
            _nextAttackValue.text = nextValue.FormatBigNumber();
        } else {
            _upgradeButton.interactable = false;
        }
    }

    public void EmptySlot(PlayerInventory inventory) {
        _inventory = inventory;
        _upgradeButton.interactable = false;
        SetButtonText(string.Empty);
        _nextAttackValue.text = string.Empty;
    }

    private void SetButtonText(string value) {
        // Inactive children are included, so every text on the button receives the value.
        TMP_Text[] texts = _upgradeButton.GetComponentsInChildren<TMP_Text>(true);
        for (int i = 0; i < texts.Length; i++) {
            TmpTextHelper.SetLocalizedText(texts[i], value);
        }
    }
    private void UpgradeSword() {
        if (_sword == SwordOrder.Primary) {
            _inventory.UpgradePrimarySword();
        } else {
            _inventory.UpgradeSecondarySword();
        }
    }
}
