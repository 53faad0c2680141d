/*
 * A quest marker on a map tile. QuestController calls ActivateQuest to bind it to a tile and play
 * its entry animation. A click reports back to the controller as a random or a story quest,
 * depending on the story index.
 */
using UnityEngine;

public class QuestItem : MonoBehaviour
{
    [SerializeField] InteractiveMapElement _questButton;
    [SerializeField] Animator _questAnimator;
    QuestInfo _info;
    QuestController _questController;
    MapTile _tile;
    int _storyIndex = -1;

    public CubeIndex Index{ get { return _tile.index; } }
    public int StoryIndex { get { return _storyIndex; } }
    public StoryQuest StoryQuest { get { return _tile.StoryQuest; } }
    
    void Awake() {
        if(_questButton != null)
            _questButton.OnClick.AddListener(OnQuestClick);
    }

    /// <summary>
    /// A story index of -1 marks a random quest; only then is the quest info kept.
    /// </summary>
    public void ActivateQuest(QuestController questController, MapTile tile, QuestInfo info, QuestState state, int storyIndex = -1) {
        _tile = tile;
        _questController = questController;
        _storyIndex = storyIndex;

        if(storyIndex == -1)
            _info = info;

        Show(state);
    }

    public void DisableQuest() {
        _questAnimator.SetTrigger("Hide");
        Destroy(gameObject, 0.5f);
    }

    void OnQuestClick() {
        if (_storyIndex == -1)
            _questController.OnQuestItemClick(this, _info);
        else
            _questController.OnStoryQuestItemClick(this);
    }

    void Show(QuestState state) {
        switch (state) {
            case QuestState.Stay:
                _questAnimator.SetTrigger("InstantShow");
                break;
            // The marker plays its show-then-hide animation and is destroyed half a second later.
            case QuestState.Hide:
                _questAnimator.SetTrigger("ShowHide");
                Destroy(gameObject, 0.5f);
                break;
            case QuestState.Show:
                _questAnimator.SetTrigger("Show");
                break;
            default:
                break;
        }
    }    
}
