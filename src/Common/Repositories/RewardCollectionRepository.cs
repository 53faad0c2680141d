/*
 * Holds reward collections parsed from reward collection content and returns all of them or one by
 * id. The field named _chests is the only store; each load clears it and adds one RewardCollection
 * per content item.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Content;
using GalnoRex.Content;
using Zenject;

namespace Common.Repositories
{
    /// <summary>
    /// Repository that parses and holds information about reward collections
    /// </summary>
    public sealed class RewardCollectionRepository : BaseRepository<RewardCollectionVO>
    {
        [Inject]
        public RewardCollectionRepository(ContentManager contentManager, ContentUsageTracker contentUsage) : base(
            ContentType.reward_collection, contentManager, contentUsage)
        {
        }

        private HashSet<RewardCollection> _chests = new HashSet<RewardCollection>();

        public IEnumerable<RewardCollection> GetAllRewardCollections()
        {
            // Returns the held set itself rather than a copy.
            return _chests;
        }

        public RewardCollection GetRewardCollectionWithId(uint id)
        {
            // Returns null when no collection has the id, and before any content has loaded.
            return _chests.FirstOrDefault(collection => collection.Id == id);
        }

        protected override void OnAddContentData(IEnumerable<RewardCollectionVO> content)
        {
            _chests.Clear();
            foreach (var vo in content)
            {
                _chests.Add(new RewardCollection(vo));
            }
        }
    }
}
