using SyradexSword;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The loot screen and the chest cutscene: the sword that was won or upgraded goes to the collection
/// (one already owned levels up) as the screen opens. Continue goes back to the HQ when the player
/// came from there, else to the last kingdom.
/// </summary>
public class SwordLootScreen : MonoBehaviour
{
    [SerializeField]
    private Button _continueButton;

    public static Sword NewSword { get; set; }

    public static bool IsFromHQ { get; set; }

    private void Awake()
    {
        _continueButton.onClick.AddListener(Continue);
        if (NewSword)
        {
            SwordCollection.Instance.AddSwordToInventory(NewSword);
            NewSword = null;
        }
    }

    private void Continue()
    {
        if (IsFromHQ)
        {
            IsFromHQ = false;
            SceneLoader.Instance.LoadScene("HQ");
        }
        else
        {
            WorldLoader.Instance.LoadLastKingdom();
        }
    }
}
