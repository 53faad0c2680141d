/*
 * The door button loads the tutorial kingdom scene until the player reaches Fight2Done, and
 * afterwards the scene returned by GetLastKingdomScene. Both paths reset the world loader's focus
 * id first.
 */
using SyradexSword;
using UnityEngine;
using UnityEngine.UI;

public class HqDoor : MonoBehaviour
{
    private void Start()
    {
        GetComponent<Button>().onClick.AddListener(Click);
    }

    private void Click()
    { 
        if(Player.Instance.TutorialIndex < (int)TutorialProgression.Fight2Done)
        {
            WorldLoader.Instance.ResetFocusId();
            SceneLoader.Instance.LoadScene(WorldLoader.TutorialKingdomScene, true, true);
        }
        else
        {
            WorldLoader.Instance.ResetFocusId();
            SceneLoader.Instance.LoadScene(WorldLoader.Instance.GetLastKingdomScene(true), true, true);
        }
    }
}
