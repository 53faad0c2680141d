// Stand-in for FullSerializer's fsJsonParser: parses JSON text (with Newtonsoft.Json); bad JSON throws.
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FullSerializer
{
    public static class fsJsonParser
    {
        /// <summary>Parses the text; empty, null or malformed input throws.</summary>
        public static fsData Parse(string input)
        {
            // The library's Parse returns an fsResult and hands the data back through an out
            // argument instead of throwing; this stub throws on every failure.
            if (string.IsNullOrEmpty(input))
            {
                throw new Exception("No input");
            }
            try
            {
                using (JsonReader reader = new JsonTextReader(new System.IO.StringReader(input)) { DateParseHandling = DateParseHandling.None })
                {
                    JToken token = JToken.ReadFrom(reader);
                    while (reader.Read())
                    {
                        if (reader.TokenType != JsonToken.Comment)
                        {
                            throw new JsonReaderException("Unexpected content after the JSON value at " + reader.Path);
                        }
                    }
                    return new fsData(token);
                }
            }
            catch (JsonException e)
            {
                throw new Exception("Failed to parse JSON: " + e.Message, e);
            }
        }
    }
}
