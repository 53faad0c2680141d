/*
 * Holds reward collection upgrades parsed from content and exposes them only as a whole, with no
 * lookup by id. Each load clears the set held in _sprays and adds one upgrade per content item, so
 * earlier content does not survive a reload.
 */
using System.Collections.Generic;
using Common.Content;
using GalnoRex.Content;
using Zenject;

namespace Common.Repositories
{
    /// <summary>
    /// Repository that parses and holds information about reward collection upgrades
    /// </summary>
    public sealed class RewardCollectionUpgradeRepository : BaseRepository<RewardCollectionUpgradeVO>
    {
        [Inject]
        public RewardCollectionUpgradeRepository(ContentManager contentManager, ContentUsageTracker contentUsage) : base(
            ContentType.reward_collection_upgrade, contentManager, contentUsage)
        {
        }

        private HashSet<RewardCollectionUpgrade> _sprays = new HashSet<RewardCollectionUpgrade>();

        public IEnumerable<RewardCollectionUpgrade> GetAllRewardCollectionsUpgrades()
        {
            // Returns the same set instance each time; it reflects whichever load ran last.
            return _sprays;
        }

        protected override void OnAddContentData(IEnumerable<RewardCollectionUpgradeVO> content)
        {
            _sprays.Clear();
            foreach (var vo in content)
            {
                _sprays.Add(new RewardCollectionUpgrade(vo));
            }
        }
    }
}
