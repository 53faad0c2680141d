/*
 * At Start, fills the board with one item per trophy, using the full prefab for completed trophies
 * and the empty prefab for the rest. Each item is handed this board so that a click on it shows
 * that trophy in the info panel.
 */
using SyradexSword;
using UnityEngine;
using UnityEngine.UI;

public class TrophyBoard : MonoBehaviour
{
    [SerializeField]
    private TrophyBoardItem _itemPrefab;

    [SerializeField]
    private TrophyBoardItem _emptyItemPrefab;

    [SerializeField]
    private TrophyInfo _info;

    private Trophy[] _trophies;

    private void Start()
    {
        _trophies = TrophyController.Instance.Trophies;

        for(int i = 0; i < _trophies.Length; i++)
        {
            TrophyBoardItem item = Instantiate(_trophies[i].IsCompleted 
                    ? _itemPrefab : _emptyItemPrefab);
            // Passing false keeps the prefab's local layout values under the board instead of
            // preserving its world position.
            item.transform.SetParent(transform, false);

            item.Initialize(_trophies[i], this);
        }
    }

    public void OnTrophyClick(Trophy trophy)
    {
        _info.SetInfo(trophy);
    }
}
