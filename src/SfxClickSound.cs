/*
 * Plays a sound on UI input: on a click of the attached Button, or, when there is no Button, on
 * every value change of the attached Toggle, on and off alike. An assigned clip is played
 * directly; otherwise the sound is looked up by _sfxName.
 */
using UnityEngine;
using UnityEngine.UI;

public class SfxClickSound : MonoBehaviour
{
    [SerializeField] private string _sfxName;
    [SerializeField] private AudioClip _sfxClip;

    private void Awake()
    {
        var button = GetComponent<Button>();
        if (button)
        {
            button.onClick.AddListener(Click);
        }
        else
        {
            var toggle = GetComponent<Toggle>();
            if (toggle)
            {
                toggle.onValueChanged.AddListener(ToggleClick);
            }
        }
    }

    private void Click()
    {
        if (_sfxClip == null)
        {
            SoundManager.PlaySfx(_sfxName);
        }
        else
        {
            SoundManager.PlaySfx(_sfxClip);
        }
    }

    private void ToggleClick(bool value)
    {
        Click();
    }
}
