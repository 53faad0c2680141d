using GalnoRex.Content;
using RSG;

namespace Common.Content
{
    /// <summary>
    /// Something the content manager syncs: it fetches its content through the manager and takes
    /// it in.
    /// </summary>
    public interface IContentSyncable
    {
        IPromise SyncContent(ContentManager contentManager);
    }
}
