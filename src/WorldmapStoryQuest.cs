/*
 * Shows either the portal (story index 25 or more) or the canvas, then places the object at the
 * saved story quest position.
 */
using SyradexSword;
using UnityEngine;

public class WorldmapStoryQuest : MonoBehaviour
{
    [SerializeField]
    GameObject _portal;

    [SerializeField]
    GameObject _canvas;

    void Start()
    {
        _portal.SetActive(Player.Instance.StoryIndex >= 25);
        _canvas.SetActive(Player.Instance.StoryIndex < 25);
        Vector3 storyQuestPosition = MapDataController.Instance.StoryQuestPosition;
        // A zero position counts as no active story quest, so the object removes itself.
        if (storyQuestPosition == Vector3.zero)
        {
            Destroy(gameObject);
            return;
        }
        transform.position = storyQuestPosition;
    }
}
