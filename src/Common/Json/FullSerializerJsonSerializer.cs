/*
 * Wraps a single FullSerializer fsSerializer used for both directions. Failures are not reported.
 * Serialize returns an empty string when TrySerialize fails, and Deserialize returns whatever
 * TryDeserialize left in result, since its fsResult is ignored. DeserializeTo fills the given
 * target and returns it, which matters when T is a value type.
 */
using FullSerializer;

namespace Common.Json
{
    public class FullSerializerJsonSerializer : IJsonSerializer, IJsonDeserializer
    {
        fsSerializer _serializer;

        public FullSerializerJsonSerializer()
        {
            _serializer = new fsSerializer();
        }

        public string Serialize<T>(T obj)
        {
            var result = string.Empty;
            fsData data;
            if(_serializer.TrySerialize(obj, out data).Succeeded)
            {
                result = fsJsonPrinter.CompressedJson(data);
            }

            return result;
        }
            
        public T Deserialize<T>(string json)
        {
            T result = default(T);

            fsData data = fsJsonParser.Parse(json);
            _serializer.TryDeserialize(data, ref result);

            return result;
        }

        public T DeserializeTo<T>(string json, T target)
        {
            fsData data = fsJsonParser.Parse(json);
            _serializer.TryDeserialize(data, ref target);
            return target;
        }
    }
}
