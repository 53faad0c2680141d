/*
 * Wires the consent screen's buttons once Zenject injects dependencies. The terms and privacy
 * buttons open locale-specific URLs through the browser controller. The accept button forwards
 * acceptance to TermsAndPrivacyController, which resolves whatever is waiting on it. The country
 * settings for each click come from the device's preferred language, so they are looked up at
 * click time rather than cached.
 */
using UnityEngine;
using UnityEngine.UI;
using Temple.Mobile;
using Melvevia;
using Common.Browser;
using Zenject;

namespace Common
{
    public class TermsAndPrivacyView : MonoBehaviour
    {
        [SerializeField]
        private Button _acceptButton;
        [SerializeField]
        private Button _termsButton;
        [SerializeField]
        private Button[] _privacyButtons;
        private TermsAndPrivacyController _termsAndPrivacyController;
        private BrowserController _browserController;

        [Inject]
        private CountryHelper _countryHelper;
        private MelveviaSettings _melveviaSettings;

        [Inject]
        private void Construct(TermsAndPrivacyController termsAndPrivacyController, BrowserController browserController, MelveviaSettings melveviaSettings)
        {
            _termsAndPrivacyController = termsAndPrivacyController;
            _browserController = browserController;
            _melveviaSettings = melveviaSettings;
            // Listeners are added inside Construct, so the serialized button references must
            // already be assigned when injection runs.
            _acceptButton.onClick.AddListener(HandleAccept);
            _termsButton.onClick.AddListener(ShowTerms);
            // Every privacy button shares one handler, so any number of them can be placed in the
            // scene.
            foreach (Button pButton in _privacyButtons)
            {
                pButton.onClick.AddListener(ShowPrivacy);
            }
            _acceptButton.interactable = true;
        }

        private void ShowTerms()
        {
            MelveviaCountrySettings countrySettings = _melveviaSettings.GetSettingsForLanguage(DeviceLocale.GetPreferredLanguageIdentifier());
            _browserController.OpenWithCachedFallback(countrySettings.TermsOfUseUrl);
        }

        private void ShowPrivacy()
        {
            MelveviaCountrySettings countrySettings = _melveviaSettings.GetSettingsForLanguage(DeviceLocale.GetPreferredLanguageIdentifier());
            _browserController.OpenWithCachedFallback(countrySettings.PrivacyUrl);
        }

        private void HandleAccept()
        {
            // Disabling the button first keeps a second tap from accepting again.
            _acceptButton.interactable = false;
            _termsAndPrivacyController.AcceptTermsAndConditions();   
        }
    } 
}
