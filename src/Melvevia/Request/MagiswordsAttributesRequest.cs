/*
 * Request body nesting the given key/value pairs under attributes.magiswords. The dictionary is
 * stored by reference, so later changes the caller makes to it show up in the request.
 */
using System.Collections.Generic;

namespace Melvevia.Request
{
    public sealed class MagiswordsAttributesRequest
    {
        public MagiswordsAttributesRequest(Dictionary<string, string> keyValuePairs)
        {
            attributes = new Attributes(keyValuePairs);
        }

        public Attributes attributes { get; set; }

        public sealed class Attributes
        {
            public Attributes(Dictionary<string, string> keyValuePairs)
            {
                magiswords = keyValuePairs;
            }

            public Dictionary<string, string> magiswords { get; set; }
        }
    }
}
