/*
 * Runs the defeat overlay for an encounter. It plays the defeat clip, switches the music back to
 * the scene's starting track, and offers either a rewarded video for a second chance or a button
 * that records a failed encounter and returns to the last kingdom. After a successful ad the
 * overlay hides; one second later the party and both combat heroes are revived, combat resumes
 * with a random hero, and the encounter resets. The second chance can be used once per instance of
 * this component, so a later defeat shows only the continue button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SyradexSword;
using Common.Download;
using Zenject;

public class GameOverScreen : MonoBehaviour 
{
	[SerializeField]
	private GameObject _screen;

	[SerializeField]
	private GameObject _continueButton;

	[SerializeField]
	private GameObject _watchAdButton;

	[SerializeField]
	private GameObject _closeButton;

	[Space(5)]
	[SerializeField]
	private CombatManager _combatManager;

	[SerializeField]
	private EncounterManager _encounterManager;

	[SerializeField]
	private MusicOnStart _initialMusic;

	[SerializeField]
	private AudioClip _musicClip;

    [Inject]
    private AdController _adController;

    [Inject]
	private IInternetReachabilityChecker _internetReachabilityChecker;

	private bool _hasSecondChance = true;

	private void Awake()
	{
		_screen.SetActive(false);
	}

	private void Start()
	{
        _hasSecondChance = true;

        _continueButton.GetComponent<Button>().onClick.AddListener(Continue);
        // The close button also ends the encounter as a failure.
        _closeButton.GetComponent<Button>().onClick.AddListener(Continue);
        _watchAdButton.GetComponent<Button>().onClick.AddListener(HandleVideoAd);

        // This only sets the starting state; ShowGameOverScreen chooses the visible button again,
        // based on _hasSecondChance alone.
        _watchAdButton.gameObject.SetActive(_adController.IsReadyForAd());
	}

	public void ShowGameOverScreen()
	{
		SoundManager.PlaySfx(_musicClip, 1);
		SoundManager.CrossFadeMusic(_initialMusic.musicClip);
        
		_screen.SetActive(true);
		GetComponent<CanvasGroup>().interactable = true;

        if (_hasSecondChance)
        {
            _watchAdButton.SetActive(true);
            _continueButton.SetActive(false);
        }
        else
        {
            _watchAdButton.SetActive(false);
            _continueButton.SetActive(true);
        }
    }

	private void Continue()
	{
        MapDataController.Instance.SetEncounterResult(EncounterResult.Fail);
		WorldLoader.Instance.LoadLastKingdom();
	}

    private void HandleVideoAd()
    {
        // Both the whole screen and the ad button are locked while the ad plays. On failure only
        // the canvas group is unlocked, so the ad button stays disabled.
        GetComponent<CanvasGroup>().interactable = false;
        _watchAdButton.GetComponent<Button>().interactable = false;

        _adController.ShowVideoAd(false).Done(succes => 
        {
            if (succes) 
                OnVideoAdComplete();
            else
                GetComponent<CanvasGroup>().interactable = true; 
        });
    }

    private void OnVideoAdComplete()
    {
        _hasSecondChance = false;
        StartCoroutine(RemoveOverlay());
    }

    private IEnumerator RemoveOverlay()
    {
        _screen.SetActive(false);
        // The pause runs after the overlay is hidden and before the heroes are revived.
        yield return Yielders.Wait(1.0f);

        Player.Instance.Party.Revive();
        _combatManager.Revive(0);
        _combatManager.Revive(1);

        _combatManager.IsEngaged = true;
        // With int arguments this returns 0 or 1, picking one of the two heroes.
        _combatManager.ActivateHero(Random.Range(0,2));
        _encounterManager.ResetGame();
    }
}
