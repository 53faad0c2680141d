/*
 * Request body pairing a list of display names, kept by reference, with a locale that defaults to
 * "en".
 */
using System.Collections.Generic;

namespace Melvevia.Request
{
    public class DisplayNameRequest
    {
        public DisplayNameRequest(List<string> names, string languageCode = "en")
        {
            uniqueDisplayName = names;
            locale = languageCode;
        }

        public List<string> uniqueDisplayName { get; set; }
        public string locale { get; set; }
    }
}
