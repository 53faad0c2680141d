/*
 * Shows one trophy on the board and reports clicks back to the board. Initialize must run before
 * any click, because it stores the trophy and the board. It sets the icon when one is assigned,
 * writes the progress text from TrophyController, and tilts the graphic by a random angle between
 * −5 and 5 degrees.
 */
using SyradexSword;
using SVGImporter;
using UnityEngine;
using UnityEngine.EventSystems;

using TMPro;

public class TrophyBoardItem : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private SVGImage _icon;

    [SerializeField]
    private SVGImage _graphic;

    [SerializeField]
    private TMP_Text _progress;

    private Trophy _trophy;

    private TrophyBoard _board;

    public void Initialize(Trophy trophy, TrophyBoard board)
    {
        _trophy = trophy;
        _board = board;

        // The icon reference is optional; the progress text and the graphic are not checked.
        if(_icon)
        {
            _icon.vectorGraphics = trophy.Graphic;
        }
        _progress.text = TrophyController.Instance.GetProgress(trophy);

        RectTransform rectTransform = _graphic.GetComponent<RectTransform>();
        Vector3 angles = rectTransform.localEulerAngles;
        angles.z = UnityEngine.Random.Range(-5f, 5f);
        rectTransform.localEulerAngles = angles;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
       _board.OnTrophyClick(_trophy);
    }
}
