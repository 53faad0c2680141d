using GalnoRex.Content;

namespace Common.Content
{
    /// <summary>
    /// Decides which downloaded content items a repository keeps.
    /// </summary>
    public interface IContentItemFilter
    {
        bool Filter(IContentItemVO item);
    }
}
