/*
 * Answers account questions as promises: whether the confirmation mail is done, whether legal
 * documents were accepted, which legal documents apply, and how many COPPA days remain. The
 * user-based answers read the user record through GetUser, which prefers the service's cached copy
 * and asks the backend only when there is none. The legal document lookup narrows the full
 * document list by country code first, then by device language, and finally falls back to EN_US.
 */
using RSG;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Melvevia;
using Melvevia.Response;
using Zenject;

namespace GalnoRex
{
    public sealed class CoppaMailController
    {
        [Inject]
        MelveviaService _melveviaService;

        /// <summary>
        /// Uses the cached user when there is one and only calls the backend otherwise; a failed
        /// fetch rejects the returned promise.
        /// </summary>
        private IPromise<Melvevia.Response.UserResponseVO> GetUser()
        {
            var promise = new Promise<Melvevia.Response.UserResponseVO>();
            var user = _melveviaService.GetCachedUserResponse();

            if (user != null)
            {
                promise.Resolve(user);
            }
            else
            {
                _melveviaService.GetUser().Done(vo =>
                {
                    promise.Resolve(vo);
                }, promise.Reject);
            }

            promise.Done();

            return promise;
        }

        public IPromise<bool> HasConfirmedMail()
        {
            var promise = new Promise<bool>();

            IsCoppaCountry().Done(isCoppaCountry =>
            {
                // Non-COPPA accounts count as confirmed without checking the mail flag.
                if (isCoppaCountry)
                {
                    GetUser().Done(vo =>
                    {
                        promise.Resolve(vo.HasAcceptedComfirmationMail());
                    }, promise.Reject);
                }
                else
                {
                    promise.Resolve(true);
                }
            }, promise.Reject);

            promise.Done();

            return promise;
        }

        public IPromise<bool> HasAcceptedLegalDocs()
        {
            var promise = new Promise<bool>();

            GetUser().Done(vo =>
            {
                promise.Resolve(vo.HasAcceptedLegalDocs());
            }, promise.Reject);

            return promise;
        }

        public IPromise<IEnumerable<RequiredLegalDocRequest>> GetRequiredLegalDoc(string countryCode)
        {
            var promise = new Promise<IEnumerable<RequiredLegalDocRequest>>();

            _melveviaService.GetAllLegalDocs().Done(vo =>
            {
                // Flattens the required documents of every acceptance option into one lazy
                // sequence, which each filter below enumerates again.
                var docs = vo.acceptanceOptions.SelectMany((option) => option.requiredLegalDocs);

                // Australia is looked up under the APAC document names.
                if(countryCode == "AU")
                    countryCode = "APAC";

                var requiredDocs = docs.Where(docVO => docVO.docName.Contains(countryCode)).Cast<RequiredLegalDocRequest>().ToArray();
                // Only exactly two matches count as a complete set; any other count, including
                // more than two, falls through to the language match.
                if (requiredDocs.Length == 2)
                {
                    promise.Resolve(requiredDocs);
                    return;
                }

                var docLanguage = GetCoppaMailLanguageCode();
                // Turns a code such as "en-APAC" into "EN_APAC", the form matched against document
                // names.
                docLanguage = docLanguage.ToUpper().Replace("-", "_");

                requiredDocs = docs.Where(docVO => docVO.docName.Contains(docLanguage)).Cast<RequiredLegalDocRequest>().ToArray();

                if (requiredDocs.Length == 2)
                {
                    promise.Resolve(requiredDocs);
                    return;
                }

                Debug.LogErrorFormat("[CoppaMailController] Could not find either country:{0} or language:{1} in " +
                                     "api/1/legaldocs/required \nSelecting doc with EN_US instead",
                    countryCode, docLanguage);

                // This EN_US result is resolved whatever its length, even when it is empty.
                requiredDocs = docs.Where(docVO => docVO.docName.Contains("EN_US")).Cast<RequiredLegalDocRequest>().ToArray();
                promise.Resolve(requiredDocs);
            }, promise.Reject);
            
            return promise;
        }

        private string GetCoppaMailLanguageCode()
        {
            var code = Temple.Mobile.DeviceLocale.GetLanguageCode();

            // Plain "en" is too broad, so English devices use the full locale identifier, such as
            // "en-US", with "en-AU" mapped to "en-APAC".
            if (code.Equals("en", StringComparison.CurrentCultureIgnoreCase))
            {
                code = Temple.Mobile.DeviceLocale.GetLocaleIdentifier();
                if (code == "en-AU")
                    code = "en-APAC";
            }

            return code;
        }

        private IPromise<bool> IsCoppaCountry()
        {
            var promise = new Promise<bool>();

            GetUser().Done(vo =>
            {
                promise.Resolve(vo.IsCoppaAccount());
            }, promise.Reject);

            promise.Done();

            return promise;
        }

        public IPromise<int> GetCoppaDaysLeft()
        {
            var promise = new Promise<int>();

            GetUser().Done(vo =>
            {
                var expirationDate = vo.GetCoppaExpirationDate();
                // A user with no expiration date reports 0 days. Otherwise the result counts whole
                // UTC calendar days: a date expiring tomorrow gives 1, and a past date gives a
                // negative number.
                if (!expirationDate.HasValue)
                    promise.Resolve(0);
                else
                    promise.Resolve((expirationDate.Value.UtcDateTime.Date - DateTime.UtcNow.Date).Days);
            });

            return promise;
        }
    }
}
