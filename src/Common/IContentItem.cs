namespace Common
{
    /// <summary>
    /// A content item the player can own: its id, and whether it starts locked.
    /// </summary>
    public interface IContentItem
    {
        uint Id { get; }

        bool Locked { get; }
    }
}
