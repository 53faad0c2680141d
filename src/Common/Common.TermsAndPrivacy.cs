/*
 * Gates progress on a one-time acceptance of terms and conditions, which is remembered as a
 * PlayerPrefs key. WaitForTermsAndConditionsAccept loads the configured consent scene and returns
 * a promise that settles only after AcceptTermsAndConditions runs. When the scene was loaded
 * additively, it is unloaded afterwards. The pending promise is the only state the two calls
 * share, so a waiter is released only when AcceptTermsAndConditions follows a wait.
 */
using RSG;
using CalvaVan.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using System;

namespace Common
{
    /// <summary>
    /// A controller class that manages player terms and condition and privacy policy acceptance
    /// </summary>
    public class TermsAndPrivacyController
    {
        [Inject]
        public TermsAndPrivacyController(Settings settings, SceneLoader sceneLoader)
        {
            _settings = settings;
            _sceneLoader = sceneLoader;
        }

        public bool HasAcceptedTermsAndConditions
        {
            get
            {
                // Only the key's presence counts; the stored value is never read.
                return PlayerPrefs.HasKey(_readTermsAndConditionsKey);
            }
        }

        /// <summary>
        /// Returns a promise that resolves when player has accepted terms and conditions (a resolved promise if terms & conditions are accepted)
        /// </summary>
        public IPromise WaitForTermsAndConditionsAccept()
        {
            if (HasAcceptedTermsAndConditions)
                return Promise.Resolved();

            Promise p = new Promise();
            _termsAndConditionsPromise = p;
            // The chain waits for the scene load, then for the pending promise p, then unloads the
            // scene.
            return _sceneLoader.LoadScene(_settings.Scene, _settings.SceneLoadMode).Then(() => p).Then(()=> {
                    if (_settings.SceneLoadMode == LoadSceneMode.Additive)
                        SceneManager.UnloadScene(_settings.Scene);
                }
            );
        }
        
        public void AcceptTermsAndConditions()
        {
            PlayerPrefs.SetInt(_readTermsAndConditionsKey, 1);
            // The null-conditional covers accepting when no wait is in progress; the flag is still
            // saved.
            _termsAndConditionsPromise?.Resolve();
            _termsAndConditionsPromise = null;
        }

        [Serializable]
        public class Settings
        {
            [SceneSelect]
            public string Scene;
            public LoadSceneMode SceneLoadMode;
        }

        private const string _readTermsAndConditionsKey = "calvavan.readTermsAndConditions";
        private readonly Settings _settings;
        private readonly SceneLoader _sceneLoader;
        private IPendingPromise _termsAndConditionsPromise;
    }

}
