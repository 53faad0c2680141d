using FullSerializer;
using RestSharp;
using RestSharp.Deserializers;
using RestSharp.Serializers;

namespace CalvaVan.Utils
{
    /// <summary>
    /// RestSharp's request body serializer and response deserializer, both on FullSerializer, so
    /// REST bodies follow the same JSON rules as the rest of the game.
    /// </summary>
    public class FullSerializerWrapper : ISerializer, IDeserializer
    {
        private readonly fsSerializer _serializer = new fsSerializer();

        public FullSerializerWrapper()
        {
            ContentType = "application/json";
        }

        public string ContentType { get; set; }

        /// <summary>
        /// Throws when the object cannot be serialized, so no empty body is sent in its place.
        /// </summary>
        public string Serialize(object obj)
        {
            fsData data;
            fsResult result = _serializer.TrySerialize(obj, out data);
            if (result.Failed)
            {
                throw new System.InvalidOperationException("Cannot serialize " + obj);
            }

            return fsJsonPrinter.CompressedJson(data);
        }

        /// <summary>
        /// Reads the response body. Invalid JSON makes Parse throw, which RestSharp reports as the
        /// response's error.
        /// </summary>
        public T Deserialize<T>(IRestResponse response)
        {
            T result = default(T);
            fsData data = fsJsonParser.Parse(response.Content);
            _serializer.TryDeserialize(data, ref result);
            return result;
        }
    }
}
