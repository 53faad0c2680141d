/*
 * Runs the player-menu tutorial as a fixed chain of steps keyed by TutorialIndex. Start removes
 * the object when the player's tutorial index is already 2 or more; otherwise it swaps to Vambre,
 * locks all controls, waits a frame for the carousel's drag item and enters the first step. Most
 * steps lock everything again, unlock just the control the player must use, hook OnActionComplete
 * to its event and advance the overlay; OnActionComplete unhooks that step's listener and moves
 * on. The free step instead waits for three upgrade taps before the closing exit step.
 */
using System;
using System.Collections;
using SyradexSword;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TutorialPlayerMenu : MonoBehaviour
{
    [SerializeField] private Button _backButton;
    [SerializeField] private Button _swapClick;
    [SerializeField] private Button _primaryUpgradeButton;
    [SerializeField] private Button _secondaryUpgradeButton;
    [SerializeField] private CarouselItemDrag _primaryDragItem;
    [SerializeField] private CarouselItemDrag _secondaryDragItem;
    [SerializeField] private GameObject _carouselInfoButton;
    [SerializeField] private CarouselSwordItemDrop[] _dropSlots;
    [SerializeField] private SwordCarousel _carousel;
    [SerializeField] private PlayerInventory _inventory;
    [SerializeField] private GameObject _selectSecondaryObject;
    [SerializeField] private PlayerMenuController _playerMenu;
    [SerializeField] private GameObject _secondUpgradeField;
    [SerializeField] private Button[] _infoButtons;
    [SerializeField] private TutorialUIOverlay _overlay;

    private TutorialIndex _sequence;
    private CarouselItemDrag _carouselItem;
    private CarouselSwordItemDrop _primaryDropItem;
    private CarouselSwordItemDrop _secondaryDropItem;
    private bool _playScaleAnimation;
    private int _upgradeCount;
    private int _maxUpgradeCount = 3;


    private IEnumerator Start()
    {
        if (Player.Instance.TutorialIndex >= 2)
            Destroy(gameObject);
        else
        {
            // Swap to Vambre because is required for the tutorial
            _playerMenu.OnPlayerSwap();
            // These must be set before EnableAllClickables, which dereferences both.
            _primaryDropItem = _primaryDragItem.GetComponent<CarouselSwordItemDrop>();
            _secondaryDropItem = _secondaryDragItem.GetComponent<CarouselSwordItemDrop>();
            EnableAllClickables(false);
            yield return null;
            _carouselItem = _carousel.GetComponentInChildren<CarouselItemDrag>();
            _carouselItem.enabled = false;
            _secondUpgradeField.SetActive(false);
            EnableAllClickables(false);
            NextSequence();
        }
    }

    private void NextSequence()
    {
        // _sequence starts at 0, which is no step, so the first call lands on Tutorial_Open_Screen
        // (1).
        _sequence++;
        HandleSequence();
    }

    private void HandleSequence()
    {
        switch (_sequence)
        {
            case TutorialIndex.Tutorial_Open_Screen:
                // This step needs no input and advances itself after 0.7 s; it leaves the overlay
                // state unchanged.
                InvokeAfter(NextSequence, 0.7f);
                DataAnalytics.SendEvent("Tutorial-SwappedToVambre");
                break;

            case TutorialIndex.Vambre_Equip_Sword:
                EnableAllClickables(false);
                _carouselItem.enabled = true;
                _secondaryDropItem.enabled = true;
                // Dropping a sword onto the secondary slot completes the step.
                _secondaryDropItem.OnSwordDrop.AddListener(OnActionComplete);
                _overlay.NextState();
                break;

            case TutorialIndex.Vambre_Upgrade_Sword:
                EnableAllClickables(false);
                _secondUpgradeField.SetActive(true);
                // Only the secondary upgrade button is usable; the carousel's items and info
                // button are destroyed 0.1 s later.
                _primaryUpgradeButton.interactable = false;
                _secondaryUpgradeButton.enabled = true;
                _secondaryUpgradeButton.interactable = true;
                InvokeAfter(DestroyCarouselItem, 0.1f);

                _secondaryUpgradeButton.onClick.AddListener(OnActionComplete);
                DataAnalytics.SendEvent("Tutorial-DraggedSwordToSlot");
                _overlay.NextState();
                break;

            case TutorialIndex.Tutorial_Switch_Hero:
                EnableAllClickables(false);
                _swapClick.enabled = true;
                _swapClick.onClick.AddListener(OnActionComplete);
                _overlay.NextState();
                break;

            case TutorialIndex.Prohyas_Upgrade_Sword:
                EnableAllClickables(false);
                _primaryUpgradeButton.enabled = true;
                _primaryUpgradeButton.interactable = true;
                // Either upgrade button completes this step; OnActionComplete then removes both
                // listeners.
                _primaryUpgradeButton.onClick.AddListener(OnActionComplete);
                _secondaryUpgradeButton.enabled = true;
                _secondaryUpgradeButton.interactable = true;
                _secondaryUpgradeButton.onClick.AddListener(OnActionComplete);
                _overlay.NextState();
                break;

            case TutorialIndex.Tutorial_Free:
                EnableAllClickables(true);
                // From here each upgrade tap on either button is counted by OnUpgrade instead of
                // advancing directly.
                _secondaryUpgradeButton.onClick.AddListener(OnUpgrade);
                _primaryUpgradeButton.onClick.AddListener(OnUpgrade);
                _overlay.NextState();
                break;

            case TutorialIndex.Exit_Menu:
                EnableAllClickables(false);
                // Only the back button stays usable; no listener advances past this step.
                _backButton.interactable = true;
                DataAnalytics.SendEvent("Tutorial-UpgradedSword");
                _overlay.NextState();
                break;
        }
    }

    private void OnActionComplete()
    {
        // The switch keys on the current step, so it must run before NextSequence increments it;
        // unhooking keeps a later use of the same control from advancing again.
        switch (_sequence)
        {
            case TutorialIndex.Vambre_Equip_Sword:
                _secondaryDropItem.OnSwordDrop.RemoveListener(OnActionComplete);
                break;

            case TutorialIndex.Vambre_Upgrade_Sword:
                _secondaryUpgradeButton.onClick.RemoveListener(OnActionComplete);
                break;

            case TutorialIndex.Tutorial_Switch_Hero:
                _swapClick.onClick.RemoveListener(OnActionComplete);
                break;

            case TutorialIndex.Prohyas_Upgrade_Sword:
                _primaryUpgradeButton.onClick.RemoveListener(OnActionComplete);
                _secondaryUpgradeButton.onClick.RemoveListener(OnActionComplete);
                break;
        }

        NextSequence();
    }

    private void OnUpgrade()
    {
        _upgradeCount++;
        // Counts taps on both buttons together: the third (1, 2, 3) unhooks the counter and enters
        // Exit_Menu.
        if (_upgradeCount == _maxUpgradeCount)
        {
            _primaryUpgradeButton.onClick.RemoveListener(OnUpgrade);
            _secondaryUpgradeButton.onClick.RemoveListener(OnUpgrade);
            NextSequence();
        }
    }

    private void DestroyCarouselItem()
    {
        // Empties the carousel container; the info button is destroyed only if still present.
        _carousel.Container.DestroyAllChildren();
        if (_carouselInfoButton)
            Destroy(_carouselInfoButton);
    }

    private void EnableAllClickables(bool value)
    {
        // Buttons are toggled through interactable, while the swap button and the drag and drop
        // components are toggled through enabled.
        _backButton.interactable = value;
        _swapClick.enabled = value;
        _primaryDragItem.enabled = value;
        _secondaryDragItem.enabled = value;
        _primaryDropItem.enabled = value;
        _secondaryDropItem.enabled = value;
        _primaryUpgradeButton.interactable = value;
        _secondaryUpgradeButton.interactable = value;

        for (var i = 0; i < _dropSlots.Length; i++)
            _dropSlots[i].enabled = value;

        for (var i = 0; i < _infoButtons.Length; i++)
        {
            // Empty entries in the info button array are skipped.
            if (_infoButtons[i] != null)
                _infoButtons[i].interactable = value;
        }
    }

    private void InvokeAfter(Action action, float time)
    {
        // A null action starts nothing.
        if (action != null)
            StartCoroutine(WaitAndDo(action, time));
    }

    private IEnumerator WaitAndDo(Action action, float time)
    {
        yield return Yielders.Wait(time);
        action();
    }

    private enum TutorialIndex
    {
        /// <summary>
        /// Numbering starts at 1 so the default 0 of _sequence comes before the first step.
        /// </summary>
        Tutorial_Open_Screen = 1,
        Vambre_Equip_Sword = 2,
        Vambre_Upgrade_Sword = 3,
        Tutorial_Switch_Hero = 4,
        Prohyas_Upgrade_Sword = 5,
        Tutorial_Free = 6,
        Exit_Menu = 7
    }
}
