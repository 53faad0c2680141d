/*
 * Runs the kingdom-map tutorial as a chain of steps, and picks the stage at startup from
 * Player.Instance.TutorialIndex: 0 plays the intro walk to the first quest, 1 plays the sword
 * reward and player-menu step, and any other value plays the dialogue resolution, town visit and
 * final quest. Steps are linked by one-shot listeners on click and dialogue events, each removed
 * by its own handler before the next step starts, and by coroutines such as DoMove and WaitAndDo
 * that call the next step when they finish. _overlay moves on with NextState at most steps, while
 * SetState(3) and SetState(5) jump to fixed states.
 */
using System.Collections;
using UnityEngine;
using SyradexSword;
using UnityEngine.Events;
using UnityEngine.UI;

public class KingdomTutorial : MonoBehaviour
{
    [Header("First")]
    [SerializeField] private GameObject _quest;
    [SerializeField] private KingdomCamera _camera;
    [SerializeField] private MapPlayer _player;
    [SerializeField] private MapTile _spawnTile;
    [SerializeField] private MapTile _firstTile;
    [SerializeField] private MapTile _questTile;
    [SerializeField] private DialogueTutorialController _dialogueController;
    [SerializeField] private AnimationCurve _walkCurve;
    [SerializeField] private TutorialUIOverlay _overlay;

    [Header("Second")]
    [SerializeField] private RectTransform _playerMenuButton;
    [SerializeField] private QuestController _questController;

    [Header("Third")]
    [SerializeField] private InteractiveMapElement _town;
    [SerializeField] private GameObject _townCanvas;
    [SerializeField] private MapTile _townTile;
    [SerializeField] private KingdomController _kingdomController;
    [SerializeField] private GameObject _questIndicator;
    [SerializeField] private GameObject _easyQuest;
    [SerializeField] private MapTile _easyTile;
    [SerializeField] private EncounterInfo _encounterInfo;
    [SerializeField] private DialogueRandomController _randomController;
    [SerializeField] private GameObject _healParticle;

    private IEnumerator Start()
    {
        // Every stage-specific object starts hidden, and each sequence then shows only what its
        // stage needs.
        _quest.SetActive(false);
        _easyQuest.SetActive(false);
        _townCanvas.SetActive(false);
        _playerMenuButton.gameObject.SetActive(false);
        _questIndicator.gameObject.SetActive(false);
        // Waits one frame, so the chosen sequence begins after the Start calls of this frame have
        // run.
        yield return null;

        switch (Player.Instance.TutorialIndex)
        {
            case 0:
                ShowFirstSequence();
                break;
            case 1:
                ShowSecondSequence();
                break;
            // Index 2, the 3 stored by OnFinishTutorial, or any other value replays the third
            // sequence.
            default:
                ShowThirdSequence();
                break;
        }
    }

    /// <summary>
    /// Runs when the easy quest is clicked. The camera pan and the walk to _easyTile start
    /// together, and the random dialogue opens when the camera arrives, not when the walk ends.
    /// </summary>
    public void OnFinishTutorial()
    {
        _easyQuest.GetComponentInChildren<InteractiveMapElement>().OnClick.RemoveListener(OnFinishTutorial);
        _player.Show(true);

        _townCanvas.SetActive(false);
        _overlay.NextState();

        // Open dialogue
        _camera.MoveCameraTo(_easyQuest.transform.position, false,  OpenRandomDialogue);

        // Continue moving
        StartCoroutine(DoMove(_easyTile));

        // On a later load, the switch in Start sends this stored value of 3 to the third sequence.
        Player.Instance.TutorialIndex = 3;

        DataAnalytics.SendEvent("Tutorial-CompletedTutorial");
    }

    private void ShowFirstSequence()
    {
        StartCoroutine(ShowPlayers());
    }

    private IEnumerator ShowPlayers()
    {
        // Draws the route from the spawn tile to the quest tile before anything else appears.
        TreasureLine.DrawLine(new System.Collections.Generic.List<Vector3>() { _spawnTile.transform.position, _questTile.transform.position });

        _quest.SetActive(true);
        _quest.GetComponentInChildren<Animator>().SetTrigger("Show");

        // The player stays hidden for 0.7 s and then grows from zero scale.
        _player.gameObject.SetActive(false);
        yield return Yielders.Wait(0.7f);

        _player.gameObject.SetActive(true);

        var scale = _player.transform.localScale;
        _player.transform.localScale = Vector3.zero;
        // Example: a target scale of (1,1,1) has sqrMagnitude 3; each frame adds 5 × deltaTime per
        // axis, so at 0.02 s per frame the scale gains 0.1 and reaches 1 in about 10 frames, and
        // any overshoot is snapped back to the exact target. A zero target scale skips the loop.
        while (_player.transform.localScale.sqrMagnitude < scale.sqrMagnitude)
        {
            _player.transform.localScale += (Vector3.one * Time.deltaTime * 5);

            if (_player.transform.localScale.sqrMagnitude > scale.sqrMagnitude)
            {
                _player.transform.localScale = scale;
            }

            yield return null;
        }
        _player.MoveAnimators(true);

        // The walk is not awaited, so the waits below run alongside it, and the animators stop
        // after 1.15 s whether or not the walk has finished.
        StartCoroutine(DoMove(_firstTile));

        _camera.SetMoveSpeed(1.75f);
        // The first-tile term is multiplied by zero, so the camera targets the quest tile's
        // position.
        _camera.MoveCameraTo((_firstTile.transform.position * 0 + _questTile.transform.position * 1),false);

        yield return Yielders.Wait(0.75f);
        _kingdomController.ClearCloudsAt(_firstTile);
        yield return Yielders.Wait(0.4f);
        
        _player.MoveAnimators(false);
        
        _overlay.NextState();
        // Clicking the quest leads on to OnQuestClick.
        _quest.GetComponentInChildren<InteractiveMapElement>().OnClick.AddListener(OnQuestClick);
    }

    private void ShowSecondSequence()
    {
        // Resumes the tutorial with the player placed straight on the quest tile, with no walk,
        // and its clouds cleared.
        _player.transform.position = _questTile.transform.position;
        _kingdomController.ClearCloudsAt(_questTile);
        _playerMenuButton.gameObject.SetActive(true);
        _playerMenuButton.GetComponent<Button>().onClick.AddListener(OnPlayerMenuClick);

        // The overlay jumps to state 3 after one second.
        StartCoroutine(WaitAndDo(1f, SetOverlayStateToThree));

        // The check keeps the sword from being added a second time if this stage runs again.
        if (!SwordCollection.Instance.ContainsSword("accordion"))
        {
            SwordCollection.Instance.AddSwordToInventory("accordion");
        }

        DataAnalytics.SendEvent("Tutorial-LootedMagisword");

        TrophyController.Instance.ShowNotifications(true);
    }

    private void SetOverlayStateToThree() { _overlay.SetState(3); }

    private void SetOverlayStateToFive() { _overlay.SetState(5); }

    private void OnPlayerMenuClick()
    {
        // One-shot: the listener is removed before the overlay advances.
        _playerMenuButton.GetComponent<Button>().onClick.RemoveListener(OnPlayerMenuClick);
        _overlay.NextState();

    }

    private void ShowThirdSequence()
    {
        _player.transform.position = _questTile.transform.position;
        _kingdomController.ClearCloudsAt(_questTile);

        _dialogueController.BeginResolutionDialogue();
        _dialogueController.OnDialogueUpdate.AddListener(ResolveDialogueUpdate);
        // Completing the resolution dialogue leads on to ResolveEncounter.
        _dialogueController.OnComplete.AddListener(ResolveEncounter);
    }

    private void OnQuestClick()
    {
        _quest.GetComponentInChildren<InteractiveMapElement>().OnClick.RemoveListener(OnQuestClick);

        _camera.MoveCameraTo(_quest.transform.position, false, OpenDialogue);

        _player.MoveAnimators(true);
        // The walk to the quest tile runs alongside the camera pan, and the dialogue opens when
        // the camera arrives.
        StartCoroutine(DoMove(_questTile, ()=> 
        {
			_player.MoveAnimators(false);
		}));

        _overlay.NextState();
    }

    private void OpenDialogue()
    {
        _dialogueController.BeginDialogue();
        // Finishing this dialogue loads the Encounter scene through StartEncounter.
        _dialogueController.OnComplete.AddListener(StartEncounter);
    }

    private void OpenRandomDialogue()
    {
        _randomController.BeginDialogue();
    }

    private void ResolveDialogueUpdate(int index)
    {
        // The handler ignores every update index other than 4, and at 4 it only unsubscribes
        // itself.
        if (index == 4)
        {
            _dialogueController.OnDialogueUpdate.RemoveListener(ResolveDialogueUpdate);
        }
    }

    private void ResolveEncounter()
    {
        _dialogueController.OnComplete.RemoveListener(ResolveEncounter);

        _playerMenuButton.gameObject.SetActive(true);
        // The menu button is shown but cannot be pressed during this stage.
        _playerMenuButton.GetComponent<UnityEngine.UI.Button>().interactable = false;

        // Presets the next quest as an Easy one with _encounterInfo.
        _questController.SelectedInfo = new QuestInfo()
        {
            Difficulty = QuestDifficulty.Easy,
            Info = _encounterInfo
        };

        _camera.MoveCameraTo(_townTile.transform.position, true);

        

        _town.OnClick.AddListener(OnTownClick);
        // The town click listener is already active while the overlay waits 0.5 s before jumping
        // to state 5.
        StartCoroutine(WaitAndDo(0.5f, SetOverlayStateToFive));    

        DataAnalytics.SendEvent("Tutorial-CompletedEquipTutorial");
    }

    private void StartEncounter()
    {
        SceneLoader.Instance.LoadScene("Encounter", true, true);
    }

    private void OnTownClick()
    {
        _town.OnClick.RemoveListener(OnTownClick);
        _player.MoveAnimators(true);

        // Reaching the town tile calls OnReachedTown.
        StartCoroutine(DoMove(_townTile, OnReachedTown));

        _overlay.NextState();
    }

    private void OnReachedTown()
    {
        ShowHealAtTown();
        _player.MoveAnimators(false);

        // Waits one second at the town before the easy quest appears.
        StartCoroutine(WaitAndDo(1f, ContinueTutorialAtTown));
    }

    private void ShowHealAtTown()
    {
        _player.Show(false);
        _townCanvas.SetActive(true);
        _kingdomController.OnReachedTown();

        DataAnalytics.SendEvent("Tutorial-KingdomMapTownClicked");

        // The heal effect is optional, and when set it is spawned at the town's position without a
        // parent.
        if (_healParticle != null)
        {
            GameObject healParticle = Instantiate(_healParticle);
            healParticle.transform.position = _town.transform.position;
        }
    }

    private void ContinueTutorialAtTown()
    {
        _overlay.NextState();

        // Show the quest
        _easyQuest.SetActive(true);
        _easyQuest.GetComponentInChildren<Animator>().SetTrigger("Show");
        // Clicking the easy quest calls OnFinishTutorial, which ends the tutorial.
        _easyQuest.GetComponentInChildren<InteractiveMapElement>().OnClick.AddListener(OnFinishTutorial);
    }

    private IEnumerator WaitAndDo(float duration, System.Action callback)
    {
        yield return Yielders.Wait(duration);
        // callback must not be null, and it runs once after the wait.
        callback();
    }

    private IEnumerator DoMove(MapTile endTile, System.Action callback = null)
    {
        // Sets facing through the x scale: 1 when the target lies to the right, and -1 otherwise,
        // including when both x values are equal. This replaces any earlier scale.
        _player.transform.localScale = new Vector3(endTile.transform.position.x > _player.transform.position.x ? 1 : -1, 1, 1);
        float time = 0f;
        while (_player.transform.position != endTile.transform.position)
        {
            // The curve input grows by 0.05 per second of play, so it is 0.1 after 2 s. The curve
            // output is the most distance the player may cover per frame in world units, so the
            // speed depends on the curve shape and the frame rate. The curve must give positive
            // values, or the loop never ends.
            time += Time.deltaTime * 0.05f;
            _player.transform.position = Vector3.MoveTowards(_player.transform.position, endTile.transform.position, _walkCurve.Evaluate(time));
            yield return null;
        }

        // Saves the reached tile first, then runs the optional callback.
        _player.SavePosition(endTile);

        if (callback != null)
        {
            callback();
        }
    }
}
