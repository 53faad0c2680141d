/*
 * Puts the player marker at the saved world position and makes clicks on it focus the map view on
 * the player.
 */
using UnityEngine;

public class WorldmapPlayer : MonoBehaviour
{
    [SerializeField]
    Transform _fallbackTown;

    void Awake()
    {
        GetPlayerPosition();
        gameObject.AddComponent<InteractiveMapElement>().OnClick.AddListener(OnPlayerClick);
    }

    void GetPlayerPosition()
    {
        Vector3 worldPosition = MapDataController.Instance.PlayerWorldPosition;
        // A zero position, as set by Reset, counts as none saved, so the fallback town's position
        // is used.
        if (worldPosition.Equals(Vector3.zero))
        {
            worldPosition = _fallbackTown.position;
        }
        transform.position = worldPosition;
    }

    private void OnPlayerClick()
    {
        WorldmapController.Instance.FocusOnPlayer();
    }
}
