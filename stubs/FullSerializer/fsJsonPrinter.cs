// Stand-in for FullSerializer's fsJsonPrinter: writes an fsData as JSON text (with Newtonsoft.Json).
using Newtonsoft.Json;

namespace FullSerializer
{
    public static class fsJsonPrinter
    {
        /// <summary>The JSON on one line, with no whitespace.</summary>
        public static string CompressedJson(fsData data)
        {
            return data.Token.ToString(Formatting.None);
        }
    }
}
