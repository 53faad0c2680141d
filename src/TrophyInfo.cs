using SVGImporter;
using SyradexSword;
using TMPro;
using UnityEngine;

/// <summary>
/// The trophy board's detail view: the picked trophy's title, picture and progress.
/// </summary>
public class TrophyInfo : MonoBehaviour
{
    [SerializeField]
    private TMP_Text _title;

    [SerializeField]
    private TMP_Text _progress;

    [SerializeField]
    private SVGImage _graphic;

    public void SetInfo(Trophy trophy)
    {
        _title.SetLocalizedText(Localizer.Localize(trophy.Title));
        _progress.text = TrophyController.Instance.GetProgress(trophy);
        _graphic.vectorGraphics = trophy.Graphic;
        gameObject.SetActive(true);
    }
}
