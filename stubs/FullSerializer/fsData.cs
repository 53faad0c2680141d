// Stand-in for FullSerializer's fsData: a JSON value, here held as a Newtonsoft.Json JToken.
using Newtonsoft.Json.Linq;

namespace FullSerializer
{
    public sealed class fsData
    {
        internal fsData(JToken token)
        {
            Token = token ?? JValue.CreateNull();
        }

        internal JToken Token { get; private set; }

        public override string ToString()
        {
            return fsJsonPrinter.CompressedJson(this);
        }
    }
}
