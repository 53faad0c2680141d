/*
 * Turns a failed REST response into signals. HandleError parses the response body as a list of
 * errors. Each error whose code is in the map fires its specific signal, and every error also
 * fires the generic error signal. If the body parses to null or parsing throws, one generic error
 * with the code "unknown.error" is fired using the response's error message.
 */
using System;
using System.Collections.Generic;
using Common.Json;
using Melvevia.Response;
using Melvevia.Signals;
using RestSharp;

namespace Melvevia
{
    public sealed class MelveviaErrorHandler
    {
        private readonly IJsonDeserializer _jsonDeserialize;
        private readonly GenericErrorSignal.Trigger _genericErrorTrigger;
        /// <summary>
        /// Maps backend error codes to the specific signal to fire. The identity-in-use entry sends
        /// a fixed message instead of the server's message.
        /// </summary>
        private Dictionary<string, Action<ErrorVO.Error>> _errorMap;

        public MelveviaErrorHandler(IJsonDeserializer jsonDeserialize, 
                                  NotAuthorizedSignal.Trigger notAuthorizedTrigger, 
                                  IdentityAlreadyInUseSignal.Trigger identityAlreadyInUse, 
                                  InvalidCredentialsSignal.Trigger invalidCredentials, 
                                  IdentityValidationFailedSignal.Trigger failedValidation, 
                                  IdentityNotFoundSignal.Trigger identityNotFound, 
                                  GenericErrorSignal.Trigger genericErrorTrigger)
        {
            _jsonDeserialize = jsonDeserialize;
            _genericErrorTrigger = genericErrorTrigger;

            _errorMap = new Dictionary<string, Action<ErrorVO.Error>>
            {
                {"identity.already.in.use", (e) => { identityAlreadyInUse.Fire("This name has already been taken. Please try a different name."); } },
                {"validation.failed", (e) => { failedValidation.Fire(e.message); } },
                {"user.credentials.invalid", (e) => { invalidCredentials.Fire(e.message); } },
                {"user.not.authorized", (e) => { notAuthorizedTrigger.Fire(e.message); } },
                {"identity.not.found", (e) => { identityNotFound.Fire(e.message); } },
            };
        }

        public void HandleError(IRestResponse response)
        {
            try
            {
                var errorVO = _jsonDeserialize.Deserialize<ErrorVO>(response.Content);
                if (errorVO != null)
                {
                    // Exceptions raised here, including from a null errors list or a throwing
                    // signal handler, are caught below and add one generic error after any signals
                    // already fired.
                    foreach (var error in errorVO.errors)
                    {
                        TriggerErrorSignal(error);
                    }
                }
                else
                {
                    FireGenericError(response.ErrorMessage);
                }
            }
            catch (Exception e)
            {
                // A null ErrorMessage concatenates as empty, which leaves a leading space.
                FireGenericError(response.ErrorMessage + " " + e.Message);
            }
        }

        private void TriggerErrorSignal(ErrorVO.Error error)
        {
            if (_errorMap.ContainsKey(error.error))
            {
                _errorMap[error.error].Invoke(error);
            }

            // This also runs for mapped codes, so a known error fires two signals: its specific
            // one, then the generic one.
            FireGenericError(error);
        }

        private void FireGenericError(string message)
        {
            FireGenericError(new ErrorVO.Error {
                message = message,
                error = "unknown.error"
            });
        }

        private void FireGenericError(ErrorVO.Error error)
        {
            _genericErrorTrigger.Fire(error);
        }
    }
}
