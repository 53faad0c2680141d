/*
 * Shows the party level and the health bars of the first two heroes. These are refreshed on enable
 * and after a party level-up.
 */
using SyradexSword;
using UnityEngine;
using UnityEngine.UI;

public class HealthController : MonoBehaviour {
    [SerializeField]
    private PlayerMenuHealthBar _prohyasBar;
    [SerializeField]
    private PlayerMenuHealthBar _vambreBar;
    [SerializeField]
    private Text _level;

    private Party _party;

    private void OnEnable() {
        _party = Player.Instance.Party;

        UpdateHeroes();
    }

    public void UpgradeHeroes() {
        _party.LevelUp();

        UpdateHeroes();
    }

    public void UpdateHeroes() {
        UpdateInfo();
        UpdateBars();
    }

    public void UpdateBars() {
        // Indices 0 and 1 map to the two fixed bars, so the party must hold at least two heroes.
        Hero[] heroes = Player.Instance.Party.Heroes;

        _prohyasBar.UpdateStats(heroes[0].HitPoints);
        _vambreBar.UpdateStats(heroes[1].HitPoints);
    }

    private void UpdateInfo() {
        _level.text = _party.LevelDisplay;
    }
}
