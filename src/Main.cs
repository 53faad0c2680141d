/*
 * Keeps the title screen's play button inert until startup finishes. Startup waits for the Player
 * singleton and the downloaded bundles, then resets scriptable objects and loads save data on
 * separate frames, and finally removes the spinner and unlocks the canvas. Pressing play locks the
 * canvas again, so repeated taps cannot start a second load. Players who have not reached
 * Tavern1Done go to the intro.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using SyradexSword;
using DG.Tweening;

public class Main : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup _canvasGroup;

    [SerializeField]
    private Button _playGameButton;

    [SerializeField]
    private GameObject _spinner;

    private void Awake()
    {
        _canvasGroup.interactable = false;

        _playGameButton.onClick.AddListener(HandlePlayGame);
    }

    private IEnumerator Start()
    {
        yield return new WaitUntil(() => Player.Instance != null); 

        yield return new WaitUntil(() => AppController.Instance.HasDownloadedBundles);           

        Player.Instance.ResetScriptableObjects();
        yield return null;

        SaveData.Load();
        yield return null;
 
        // Clearing the flag lets RecapController show the recap again on the next HQ visit.
        RecapController.HasShownRecap = false;

        Destroy(_spinner);
        _canvasGroup.interactable = true;
    }

    private void HandlePlayGame()
    {
        _canvasGroup.interactable = false;

        if(Player.Instance.TutorialIndex < (int)TutorialProgression.Tavern1Done)
            SceneLoader.Instance.LoadScene("Intro", false, false);
        else
            SceneLoader.Instance.LoadScene("HQ", false, false);
    }
}
