/*
 * Fills a tutorial balloon with localized text for a tag and shows the face of the speaking
 * character.
 */
using TMPro;
using UnityEngine;

public class TutorialTextBalloon : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private GameObject _faceProhyas;
    [SerializeField] private GameObject _faceVambre;
    [SerializeField] private TMP_Text _textfield;

    public void SetText(BalloonCharacter character, string tag)
    {
        TmpTextHelper.SetLocalizedText(_textfield, Localizer.Localize(tag));

        // Any other character, such as None, leaves both faces as they were.
        switch (character)
        {
            case BalloonCharacter.Prohyas:
                _faceProhyas.SetActive(true);
                _faceVambre.SetActive(false);
                break;

            case BalloonCharacter.Vambre:
                _faceProhyas.SetActive(false);
                _faceVambre.SetActive(true);
                break;
        }
    }
}
