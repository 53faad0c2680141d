/*
 * Runs one dialog per scene through static calls. Awake registers the component as the shared
 * instance, hooks up the buttons and hides the panel. Show and ShowOk then set the text, choose
 * which buttons are visible and keep the action. Confirm and OK hide the panel and run the action,
 * while cancel hides it and drops the action. Both static calls need an awake instance, which
 * HasInstance checks.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene's modal dialog, used through its static API: a question with confirm and cancel, or a
/// message with an OK button. The action runs when the player confirms or presses OK.
/// </summary>
public class ModalWindow : MonoBehaviour
{
    #region Fields

    [SerializeField]
    private GameObject _panel;

    [SerializeField]
    private TMP_Text _text;

    [SerializeField]
    private Button _confirmButton;

    [SerializeField]
    private Button _cancelButton;

    [SerializeField]
    private Button _okButton;

    /// <summary>
    /// Set by the latest Awake. OnDestroy clears it only while it still points here, so a newer
    /// window stays registered.
    /// </summary>
    private static ModalWindow _instance;

    private Action _onConfirm;

    #endregion

    #region MonoBehaviour

    private void Awake()
    {
        _instance = this;
        _confirmButton.onClick.AddListener(Confirm);
        _okButton.onClick.AddListener(Confirm);
        _cancelButton.onClick.AddListener(Close);
        _panel.SetActive(false);
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    #endregion

    #region Functions

    public static bool HasInstance()
    {
        return _instance != null;
    }

    public static void Show(string text, Action onConfirm)
    {
        _instance.Open(text, onConfirm, false);
    }

    public static void ShowOk(string text, Action onOk)
    {
        _instance.Open(text, onOk, true);
    }

    private void Open(string text, Action onConfirm, bool okOnly)
    {
        _onConfirm = onConfirm;
        _text.SetLocalizedText(text);
        _confirmButton.gameObject.SetActive(!okOnly);
        _cancelButton.gameObject.SetActive(!okOnly);
        _okButton.gameObject.SetActive(okOnly);
        _panel.SetActive(true);
    }

    private void Confirm()
    {
        // Taken before Close clears the field, so the action may open the dialog again without its
        // new action being cleared.
        Action onConfirm = _onConfirm;
        Close();
        if (onConfirm != null)
        {
            onConfirm();
        }
    }

    private void Close()
    {
        _onConfirm = null;
        _panel.SetActive(false);
    }

    #endregion
}
