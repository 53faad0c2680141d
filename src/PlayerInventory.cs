/*
 * Sword panel for one hero, holding a primary and a secondary sword slot. UpdateInventory loads
 * the hero's swords into the slots, leaving the second empty when the hero has fewer sword indices
 * than Hero.SwordCount. After a drag-and-drop, UpdateDrop compares each slot's previous and
 * current sword, swaps them in the carousel and writes the new sword back to the hero. The upgrade
 * methods level a slot's sword, refresh that slot and both upgrade containers, shake the screen
 * and spawn particles. Show, Hide and Swap only fire panel animator triggers.
 */
using SyradexSword;
using System;
using System.Collections;
using Miteza.Analytics;
using UnityEngine;
using UnityEngine.Serialization;
using Zenject;
using Object = UnityEngine.Object;

public class PlayerInventory : MonoBehaviour {
    [SerializeField]
    private CarouselSword _primarySword;
    [SerializeField]
    private CarouselSword _secondarySword;

    [SerializeField]
    private SwordCarousel _swordCarousel;

    [FormerlySerializedAs("_topCanvas")]
    [SerializeField]
    private Transform _dragCanvas;

    [Header("Animation")]
    [SerializeField]
    private Animator _panelAnimator;
    [SerializeField]
    [AnimParams("_panelAnimator")]
    private string _showTrigger;
    [SerializeField]
    [AnimParams("_panelAnimator")]
    private string _hideTrigger;
    [SerializeField]
    [AnimParams("_panelAnimator")]
    private string _swapTrigger;

    [Space(5f)]
    [SerializeField]
    private PanelUpgradeContainer[] _upgradeContainers;

    [Space(5f)]
    [SerializeField]
    private GameObject _particleSwordUpgrade;
    [SerializeField]
    private GameObject _particleLevelUpgrade;

    [SerializeField]
    private AudioClip _dragClip;

    private Hero _selectedHero;

    [Inject]
    private SwordUpgradeSignal.Trigger _swordUpgradeTrigger;

    /// <summary>
    /// When a drag canvas is assigned, both slots' drag objects are parented to it.
    /// </summary>
    private void Start() {
        if (_dragCanvas) {
            if (_primarySword.GetComponent<CarouselItemDrag>() != null) {
                _primarySword.GetComponent<CarouselItemDrag>().DragObjectParent = _dragCanvas;
            }

            if (_secondarySword.GetComponent<CarouselItemDrag>() != null) {
                _secondarySword.GetComponent<CarouselItemDrag>().DragObjectParent = _dragCanvas;
            }
        }

        UpdateInfo();
    }

    public void Drag() {
        SoundManager.PlaySfx(_dragClip);
    }

    /// <summary>
    /// LevelUp changes the sword first, so the slot and upgrade containers then show the new level
    /// and next cost.
    /// </summary>
    public void UpgradePrimarySword() {
        _primarySword.GetSword().LevelUp();
        _primarySword.UpdateInfo();
        UpdateInfo();

        SetAnalytics(_primarySword.GetSword());

        SpawnUpgradeParticles(_primarySword);
    }

    public void UpgradeSecondarySword() {
        _secondarySword.GetSword().LevelUp();
        _secondarySword.UpdateInfo();
        UpdateInfo();

        SetAnalytics(_secondarySword.GetSword());

        SpawnUpgradeParticles(_secondarySword);
    }

    private void SetAnalytics(Sword sword) {
    }

    private void SpawnUpgradeParticles(CarouselSword sword) {
        // Uses the first Screenshake found in the scene for a small 0.1 punch.
        FindObjectOfType<Screenshake>().DoPunch(0.1f);

        Vector3 spawnPosition = sword.transform.position;
        // z is zeroed so particles spawn on the z = 0 plane whatever the slot's depth.
        spawnPosition.z = 0f;

        Instantiate(_particleSwordUpgrade, spawnPosition, Quaternion.identity);
    }

    public void Hide() {
        if (_panelAnimator) {
            _panelAnimator.SetTrigger(_hideTrigger);
        }
    }

    public void Show() {
        if (_panelAnimator) {
            _panelAnimator.SetTrigger(_showTrigger);
        }
    }

    public void Swap() {
        if (_panelAnimator) {
            _panelAnimator.SetTrigger(_swapTrigger);
        }
    }

    private IEnumerator WaitAndDo(float duration, Action<string> callback, string triggerValue) {
        if (callback == null) {
            yield break;
        }

        yield return Yielders.Wait(duration);

        callback(triggerValue);
    }

    public void UpdateInventory(Hero hero) {
        _selectedHero = hero;

        _primarySword.UpdateItem(_selectedHero.GetSword(_selectedHero.PrimarySword));
        _primarySword.IsSelected = true;

        // A hero with fewer indices than Hero.SwordCount has no second sword, so the secondary
        // slot is cleared and not marked selected.
        if (_selectedHero.SwordIndices.Length < Hero.SwordCount) {
            _secondarySword.UpdateItem();
        } else {
            _secondarySword.UpdateItem(_selectedHero.GetSword(_selectedHero.SecondarySword));
            _secondarySword.IsSelected = true;
        }

        UpdateInfo();
    }

    public void UpdateDrop() {
        // Each slot is checked separately; a swap between the two slots changes both, so both are
        // written back to the hero.
        if (_primarySword.GetPreviousSword() != _primarySword.GetSword()) {
            _swordCarousel.SwapSwords(_primarySword.GetPreviousSword(), _primarySword.GetSword());
            _selectedHero.SetSword(_selectedHero.PrimarySword, _primarySword.GetSword());
        }

        if (_secondarySword.GetPreviousSword() != _secondarySword.GetSword()) {
            _swordCarousel.SwapSwords(_secondarySword.GetPreviousSword(), _secondarySword.GetSword());
            _selectedHero.SetSword(_selectedHero.SecondarySword, _secondarySword.GetSword());
        }

        UpdateInfo();
    }

    public void UpdateInfo() {
        // Index 0 maps to the primary slot and index 1 to the secondary, so a non-empty array
        // needs at least two containers.
        if (_upgradeContainers.Length > 0) {
            _upgradeContainers[0].UpdateSword(_primarySword.GetSword(), this);

            if (_selectedHero.SwordIndices.Length < Hero.SwordCount) {
                _upgradeContainers[1].EmptySlot(this);
            } else {
                _upgradeContainers[1].UpdateSword(_secondarySword.GetSword(), this);
            }
        }
    }
}
