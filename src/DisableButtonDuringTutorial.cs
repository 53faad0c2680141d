/*
 * At Start, makes the sibling Button interactable only if the player's tutorial index has reached
 * the serialized minimum, which defaults to Fight2Done.
 */
using SyradexSword;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class DisableButtonDuringTutorial : MonoBehaviour
{
    [SerializeField]
    private int _minTutorialIndex = (int)TutorialProgression.Fight2Done;
    
    private void Start()
    {
        GetComponent<Button>().interactable = Player.Instance.TutorialIndex >= _minTutorialIndex;
    }
}
