namespace Common.Json
{
    /// <summary>
    /// Turns an object into its JSON text.
    /// </summary>
    public interface IJsonSerializer
    {
        string Serialize<T>(T obj);
    }
}
