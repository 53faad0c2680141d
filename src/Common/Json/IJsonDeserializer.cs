namespace Common.Json
{
    /// <summary>
    /// Reads an object back from its JSON text.
    /// </summary>
    public interface IJsonDeserializer
    {
        T Deserialize<T>(string json);
    }
}
