/*
 * Describes a user profile response with a nested magiswords profile, plus extension methods that
 * read account state from that profile's attributes and accepted legal documents. The constructors
 * create every nested object, so a new instance has an empty attribute dictionary and an empty
 * legal document list. The extension methods assume that chain is non-null.
 */
using System.Collections.Generic;
using Melvevia;

namespace Melvevia.Response
{
    public sealed class UserResponseVO
    {
        public UserResponseVO()
        {
            userProfileResponses = new UserProfileResponses();
        }

        public string tid { get; set; }
        public string profileType { get; set; }
        public string firstName { get; set; }
        public string middleName { get; set; }
        public string lastName { get; set; }

        public UserProfileResponses userProfileResponses { get; set; }

        public sealed class UserProfileResponses
        {
            public UserProfileResponses()
            {
                magiswords = new Magiswords();
            }

            public Magiswords magiswords { get; set; }

            public sealed class Magiswords {
                public Magiswords()
                {
                    acceptedLegalDocumentResponses = new List<RequiredLegalDocVO>();
                    attributes = new Dictionary<string, string>();
                }

                public string applicationType { get; set; }
                public object marketingCode { get; set; }
                public List<RequiredLegalDocVO> acceptedLegalDocumentResponses { get; set; }
                public Dictionary<string, string> attributes { get; set; }
                public string profileStatus { get; set; }
            }
        }
    }

    public static class UserResponseExtensions {
        /// <summary>
        /// Attribute keys the extensions read. Their values are strings and are parsed on each
        /// call.
        /// </summary>
        const string _mailKey = "coppaEmailConfirmed";
        const string _expDateKey = "coppaConfirmationExpDate";

        public static bool HasMail(this UserResponseVO response)
        {
            return response.userProfileResponses.magiswords.attributes.ContainsKey(_mailKey);
        }

        /// <summary>
        /// A missing key gives false. A present value is read by bool.TryParse, so "true" or "True"
        /// gives true, while "yes" or an empty string gives false.
        /// </summary>
        public static bool HasAcceptedComfirmationMail(this UserResponseVO response)
        {
            if (!HasMail(response))
            {
                return false;
            }

            bool result;
            bool.TryParse(response.userProfileResponses.magiswords.attributes[_mailKey], out result);
            return result;
        }

        public static bool HasAcceptedLegalDocs(this UserResponseVO response)
        {
            return response.userProfileResponses.magiswords.acceptedLegalDocumentResponses.Count > 0;
        }

        /// <summary>
        /// Only the presence of the expiry key counts, not its value, so an entry with unparseable
        /// text still makes this true.
        /// </summary>
        public static bool IsCoppaAccount(this UserResponseVO response)
        {
            var _attr = response.userProfileResponses.magiswords.attributes;
            return _attr.ContainsKey(_expDateKey);
        }

        /// <summary>
        /// Returns null with a log line when the key is missing. A present value is parsed with
        /// DateTimeOffset.Parse, which throws FormatException for text it can't read.
        /// </summary>
        public static System.DateTimeOffset? GetCoppaExpirationDate(this UserResponseVO response)
        {
            var _attr = response.userProfileResponses.magiswords.attributes;
            if (_attr.ContainsKey(_expDateKey))
            {
                return System.DateTimeOffset.Parse(_attr[_expDateKey]);
            }

            UnityEngine.Debug.LogFormat("No key: {0} found in the userresponse attributes", _expDateKey);
            return null;
        }
    }
}
