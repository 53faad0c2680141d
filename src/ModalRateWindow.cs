using UnityEngine;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// Asks the player to rate the game: rating opens the game's store page; either button closes the
/// window. Made by its factory under the given parent.
/// </summary>
public class ModalRateWindow : MonoBehaviour
{
    #region Fields

    [SerializeField]
    private Button _rateButton;

    [SerializeField]
    private Button _closeButton;

    #endregion

    #region MonoBehaviour

    [Inject]
    private void Construct(Transform parent)
    {
        transform.SetParent(parent, false);
    }

    private void Awake()
    {
        _rateButton.onClick.AddListener(Rate);
        _closeButton.onClick.AddListener(Close);
    }

    #endregion

    #region Functions

    private void Rate()
    {
        Application.OpenURL("market://details?id=" + Application.identifier);
        Close();
    }

    private void Close()
    {
        Destroy(gameObject);
    }

    #endregion

    public class Factory : Factory<Transform, ModalRateWindow>
    {
    }
}
