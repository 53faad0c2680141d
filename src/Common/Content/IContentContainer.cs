using System.Collections.Generic;
using GalnoRex.Content;

namespace Common.Content
{
    /// <summary>
    /// Holds downloaded content items and hands them all out.
    /// </summary>
    public interface IContentContainer
    {
        IEnumerable<IContentItemVO> GetAllContent();
    }
}
