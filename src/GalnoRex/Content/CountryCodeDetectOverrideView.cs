/*
 * A hidden panel for the country override. Start runs as a coroutine that waits for exactly three
 * fingers on screen and opens the panel if none of them lifts for two seconds of real time.
 * SetCountryCode and RemoveOverride apply or clear the override on the injected
 * CountryCodeDetectOverride, update the label and hide the panel.
 */
using System.Collections;
using UnityEngine;
using Zenject;
using UnityEngine.UI;
 
namespace GalnoRex.Content
{
    public class CountryCodeDetectOverrideView : MonoBehaviour
    {
        [SerializeField] private GameObject _panel;
 
        [SerializeField] private Text _currentOverrideText;
 
        [Inject] private CountryCodeDetectOverride _codeDetectOverride;
 
        private IEnumerator Start()
        {
            while (enabled)
            {
                // Waits one frame at the start of each pass, so every pass of the outer loop takes
                // at least one frame.
                yield return null;
                while (!CheckTouches())
                {
                    yield return null;
                }
                float startCheckTime = Time.realtimeSinceStartup;
                while (CheckTouches() && !CheckTime(startCheckTime))
                {
                    yield return null;
                }
                // Also reached when a finger lifts early; only a hold of two seconds or more opens
                // the panel.
                if (CheckTime(startCheckTime))
                {
                    SetVisible(true);
                }
            }
        }
 
        public void SetCountryCode(string countryCode)
        {
            // Codes of any other length are ignored without feedback; "us" passes and becomes
            // "US".
            if (countryCode.Length != 2)
                return;
 
            countryCode = countryCode.ToUpperInvariant();
 
            _codeDetectOverride.SetCountryCodeOverride(countryCode);
            // Reads back the override just set, since LastDetectedCountryCode returns the override
            // whenever one is present.
            _currentOverrideText.text = _codeDetectOverride.LastDetectedCountryCode;
 
            SetVisible(false);
        }
 
        public void RemoveOverride()
        {
            _codeDetectOverride.RemoveCountryCodeOverride();
            _currentOverrideText.text = string.Empty;
 
            SetVisible(false);
        }
 
        public void SetVisible(bool visible)
        {
            _panel.SetActive(visible);
        }
 
        private bool CheckTouches()
        {
            // The count is tested first and && short-circuits, so GetTouch(0..2) is called only
            // when three touches exist.
            return Input.touchCount == 3 &&
                   Input.GetTouch(0).phase != TouchPhase.Ended &&
                    Input.GetTouch(1).phase != TouchPhase.Ended &&
                    Input.GetTouch(2).phase != TouchPhase.Ended;
        }
 
        private bool CheckTime(float startTime)
        {
            // realtimeSinceStartup is not scaled by Time.timeScale, so the hold still times
            // correctly while the game is paused.
            return Time.realtimeSinceStartup - startTime >= 2f;
        }
    }
}
