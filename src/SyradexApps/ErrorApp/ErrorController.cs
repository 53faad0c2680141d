/*
 * Collects backend and network errors raised through two signals, queues them as ErrorMessage
 * records, and additively loads an error scene when one arrives while no error scene is open.
 * ErrorMainView in that scene drains the queue in Start and shows the first error as localized
 * text. Dismissing calls CloseErrorScene, which unloads the scene and clears the open flag, so the
 * next error opens it again.
 */
using JetBrains.Annotations;
using GalnoRex;
using GalnoRex.Signals;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace SyradexApps.ErrorApp
{
    public class ErrorController
    {
        [Serializable]
        public class Settings
        {
            [SceneSelect]
            public string ErrorScene;
        }

        private readonly List<ErrorMessage> _errors;
        private readonly Settings _settings;
        /// <summary>
        /// Set as soon as the load starts, so errors arriving during the async load are queued
        /// without loading the scene a second time.
        /// </summary>
        private bool _isErrorSceneOpen;

        public ErrorController(NetworkErrorSignal networkErrorSignal, BackendErrorSignal backendErrorSignal, Settings settings)
        {
            _errors = new List<ErrorMessage>();
            _settings = settings;

            backendErrorSignal.Event += HandleBackendError;
            networkErrorSignal.Event += HandleNetworkError;
        }

        /// <summary>
        /// Drains the queue: returns a copy and clears the list, so each error reaches one caller
        /// and a second call right after returns nothing.
        /// </summary>
        public IEnumerable<ErrorMessage> GetErrors()
        {
            // Create error list copy
            var errors = new List<ErrorMessage>(_errors);

            // Clear error list
            _errors.Clear();

            return errors;
        }

        /// <summary>
        /// Backend errors carry the code from the error response; network errors get an empty code.
        /// </summary>
        private void HandleBackendError(ErrorResponseVO error, string fullError, IRestResponse response)
        {
            _errors.Add(new ErrorMessage(error.message, fullError, error.code, response));
            OpenErrorScene();
        }

        private void HandleNetworkError(string message, string fullError, IRestResponse response)
        {
            _errors.Add(new ErrorMessage(message, fullError, string.Empty, response));
            OpenErrorScene();
        }

        public void OpenErrorScene()
        {
            if (_isErrorSceneOpen) return;

            // Additive, so the error scene loads on top of the scenes already open.
            SceneManager.LoadSceneAsync(_settings.ErrorScene, LoadSceneMode.Additive);

            _isErrorSceneOpen = true;
        }

        /// <summary>
        /// Clears the flag so the next error loads the scene again; errors that arrived while the
        /// scene was open stay queued for that next load.
        /// </summary>
        public void CloseErrorScene()
        {
            SceneManager.UnloadScene(_settings.ErrorScene);
            _isErrorSceneOpen = false;
        }
    }

    public class ErrorMainView : MonoBehaviour
    {
        [SerializeField] private UnityEngine.UI.Button _dismissButton;
        [SerializeField] private UnityEngine.UI.Button _helpButton;
        [SerializeField] private TMPro.TMP_Text _errorMessage;

        [Inject] private ErrorController _errorController;

        private ErrorMessage _firstErrorMessage;

        /// <summary>
        /// Needs at least one queued error, since First throws on an empty sequence; any errors
        /// after the first are drained but not shown.
        /// </summary>
        private void Start()
        {
            // Retrieve error
            var errors = _errorController.GetErrors();

            // Use first error 
            _firstErrorMessage = errors.First();

            // Put it on screen
            SetErrorMessage(_firstErrorMessage);

            // Listen for dismiss button
            _dismissButton.onClick.AddListener(HandleDismiss);

            // Listen for help button
            _helpButton.onClick.AddListener(HandleHelp);
        }

        private void HandleHelp()
        {
            Application.OpenURL("http://help.example/ics/support/KBList.asp?folderID=180");
        }

        private void HandleDismiss()
        {
            // Turned off so further taps can't call CloseErrorScene again.
            _dismissButton.interactable = false;

            _errorController.CloseErrorScene();
        }

        /// <summary>
        /// Wraps the chosen text in parentheses, e.g. X is shown as "(X)".
        /// </summary>
        private void SetErrorMessage(ErrorMessage errorMessage)
        {
            string nicyfiedMessage = NicyfyErrorMessage(errorMessage);
            _errorMessage.text = string.Format("({0})", nicyfiedMessage);
        }

        /// <summary>
        /// First match wins. An empty message gives the default label. Otherwise, a code that has a
        /// "[code]" tag gives that text, then a response status description that has a tag, then
        /// "resolve host" in the message gives the no-internet text, else the default. A localized
        /// code therefore wins over the host check.
        /// </summary>
        private string NicyfyErrorMessage(ErrorMessage errorMessage)
        {
            if (string.IsNullOrEmpty(errorMessage.Message)) return Localizer.Localize("[label_error_default]");

            if (!string.IsNullOrEmpty(errorMessage.Code) && Localizer.HasTag(string.Format("[{0}]", errorMessage.Code)))
                return Localizer.Localize(string.Format("[{0}]", errorMessage.Code));

            if (errorMessage.Response != null &&
                Localizer.HasTag(string.Format("[{0}]", errorMessage.Response.StatusDescription)))
                return Localizer.Localize(string.Format("[{0}]", errorMessage.Response.StatusDescription));

            if (errorMessage.Message.Contains("resolve host")) return Localizer.Localize("[error_no_internet]");

            return Localizer.Localize("[label_error_default]");
        }
    }

    /// <summary>
    /// Immutable error record: a null message becomes empty and is trimmed; code and response may
    /// be null.
    /// </summary>
    public sealed class ErrorMessage
    {
        private readonly string _message;
        private readonly string _fullError;
        private readonly IRestResponse _response;
        private readonly string _code;

        public ErrorMessage(string message, string fullError, [CanBeNull] string errorCode, [CanBeNull] IRestResponse response)
        {
            message = message ?? string.Empty;

            _message = message.Trim();
            _code = errorCode;
            _fullError = fullError;

            _response = response;
        }

        public string FullError => _fullError;

        public string Message => _message;

        public string Code => _code;

        public IRestResponse Response => _response;

        /// <summary>
        /// Reports OK when there is no response, so a failure with no response reads as OK here.
        /// </summary>
        public System.Net.HttpStatusCode HttpCode => _response != null ? _response.StatusCode : System.Net.HttpStatusCode.OK;
    }
}
