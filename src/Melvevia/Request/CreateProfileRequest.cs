/*
 * Builds a profile-creation request body from an email, a country, an optional preferred language
 * and an optional legal document list. The email and language are nested as string attributes
 * under magiswords, and the country goes under address.
 */
using System.Collections.Generic;
using System.Linq;

namespace Melvevia.Request
{
    public sealed class CreateProfileRequest
    {
        public CreateProfileRequest(string email, string country, string preferredLanguage, IEnumerable<RequiredLegalDocRequest> legalDoc)
        {
            attributes = new Attributes();

            attributes.magiswords["contact_email"] = email;
            // The language key is left out entirely when null or empty, so the body never carries
            // a blank value.
            if (!string.IsNullOrEmpty(preferredLanguage))
            {
                attributes.magiswords["preferred_language"] = preferredLanguage;
            }

            address = new Address(country);
            // Without legal docs, legaldocs stays null. Otherwise the sequence is copied into a
            // list once, here.
            if (null != legalDoc)
            {
                legaldocs = legalDoc.ToList();
            }
        }

        public Address address { get; set; }
        public List<RequiredLegalDocRequest> legaldocs { get; set; }
        public Attributes attributes { get; set; }

        public sealed class Attributes
        {
            public Attributes()
            {
                magiswords = new Dictionary<string, string>();
            }

            public Dictionary<string, string> magiswords { get; set; }
        }

        public sealed class Address
        {
            public Address(string countryCode)
            {
                country = countryCode;
            }

            public string country { get; set; }
        }
    }
}
