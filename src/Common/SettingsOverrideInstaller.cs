/*
 * Lets an installer asset replace the default Settings bound for six controllers. Each field is a
 * wrapper holding an Override flag and a Settings value. InstallBindings asks every wrapper to
 * rebind its settings type in the container, and only wrappers with the flag set change anything.
 * The closed subclasses give each settings type a concrete serializable class that the inspector
 * can show.
 */
using Common.Browser;
using Common.Download;
using Common.RewardOverlay;
using UnityEngine;
using Zenject;
using GalnoRex;

namespace Common
{
    [CreateAssetMenu(fileName = "SettingsOverrideInstaller", menuName = "Installers/SettingsOverrideInstaller")]
    public class SettingsOverrideInstaller : ScriptableObjectInstaller
    {
        [SerializeField]
        private TermsSettingsOverride _termsAndConditionsSettings = null;
        [SerializeField]
        private BrowserSettingsOverride _browserSettings = null;
        [SerializeField]
        private RewardSettingsOverride _rewardSettings = null;
        [SerializeField]
        private LoginSettingsOverride _loginSettings = null;
        [SerializeField]
        private ImageSpinnerSettingsOverride _imageDownloadSpinnerSettings = null;
        [SerializeField]
        private TextureDownloaderSettingsOverride _textureDownloaderSettings = null;

        public override void InstallBindings()
        {
            // Wrappers whose Override flag is off leave the existing binding untouched.
            _termsAndConditionsSettings.OptionalRebind(Container);
            _browserSettings.OptionalRebind(Container);
            _rewardSettings.OptionalRebind(Container);
            _loginSettings.OptionalRebind(Container);
            _imageDownloadSpinnerSettings.OptionalRebind(Container);
            _textureDownloaderSettings.OptionalRebind(Container);
        }
    }

    [System.Serializable]
    public class TermsSettingsOverride : SettingsOverride<TermsAndPrivacyController.Settings>
    {
    }
    [System.Serializable]
    public class BrowserSettingsOverride : SettingsOverride<BrowserController.Settings>
    {
    }
    [System.Serializable]
    public class RewardSettingsOverride : SettingsOverride<RewardController.Settings>
    {
    }
    [System.Serializable]
    public class LoginSettingsOverride : SettingsOverride<LoginController.Settings>
    {
    }
    [System.Serializable]
    public class ImageSpinnerSettingsOverride : SettingsOverride<ImageDownloadSpinner.Settings>
    {
    }
    [System.Serializable]
    public class TextureDownloaderSettingsOverride : SettingsOverride<TextureDownloader.Settings>
    {
    }

    /// <summary>
    /// Generic base: T is the settings type to rebind, and Settings is the replacement instance,
    /// used only when Override is true.
    /// </summary>
    public abstract class SettingsOverride<T>
    {
        public bool Override;
        public T Settings;

        public void OptionalRebind(DiContainer container)
        {
            if (Override)
            {
                // Rebind drops the container's current binding for T and binds this instance in
                // its place, so every later injection of T receives it.
                container.Rebind<T>().FromInstance(Settings);
            }
        }
    }
}
