/*
 * Offers the rating window only once, parented to this transform, on the first check after the
 * player's story index reaches 1.
 */
using UnityEngine;
using Zenject;
using SyradexSword;
using CalvaVan.UI;

public class CheckRating : MonoBehaviour
{
	[Inject]
    private ModalRateWindow.Factory _rateWindowFactory;

    public const string HasRatedGame = "magirpg.hasrated";
    
	public void CheckForRating()
    {
        if(PlayerPrefs.HasKey(HasRatedGame))
            return;

        if(Player.Instance.StoryIndex >= 1)
        {
            // The key is written before the window is created, so every later check returns early
            // whatever the player does in the window.
            PlayerPrefs.SetInt(HasRatedGame, 0);

            _rateWindowFactory.Create(transform);
        }
    }
}
