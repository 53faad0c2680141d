/*
 * Answers whether a content id is available by keeping each container's latest reported items and
 * a flat set of all their ids, rebuilt from every container on each update.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Repositories;
using GalnoRex.Content;

namespace Common.Content
{
    public class ContentUsageTracker : IContentAvailability
    {
        private readonly HashSet<uint> _contentIdCache;
        private readonly Dictionary<IContentContainer, IEnumerable<IContentItemVO>> _content;

        public ContentUsageTracker()
        {
            _contentIdCache = new HashSet<uint>();
            _content = new Dictionary<IContentContainer, IEnumerable<IContentItemVO>>();
        }

        public bool IsAvailable(uint id)
        {
            return _contentIdCache.Contains(id);
        }

        public void UpdateUsage(IContentContainer container)
        {
            // Replaces this container's earlier items; after the full rebuild an id stays
            // available only while some container still lists it.
            _content[container] = container.GetAllContent();
            RebuildCache();
        }

        private void RebuildCache()
        {
            _contentIdCache.Clear();
            _contentIdCache.UnionWith(_content.SelectMany(p => p.Value).Select(vo => vo.id));
        }
    }
}
