namespace Common.Content
{
    /// <summary>
    /// Tells whether the synced content holds an item with the id.
    /// </summary>
    public interface IContentAvailability
    {
        bool IsAvailable(uint id);
    }
}
