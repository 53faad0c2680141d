/*
 * Keeps the reward collection skins from content and looks them up all together or by id; loading
 * new content clears the old skins first.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Content;
using GalnoRex.Content;
using Zenject;

namespace Common.Repositories
{
    /// <summary>
    /// Repository that parses and holds information about reward collection skins
    /// </summary>
    public sealed class RewardCollectionSkinRepository : BaseRepository<RewardCollectionSkinVO>
    {
        public RewardCollectionSkinRepository(ContentManager contentManager, ContentUsageTracker contentUsage) : base(
            ContentType.reward_collection_skin, contentManager, contentUsage)
        {
        }

        private HashSet<RewardCollectionSkin> _skins = new HashSet<RewardCollectionSkin>();

        public IEnumerable<RewardCollectionSkin> GetAllSkins()
        {
            // Gives out the stored set, which the next load clears and refills in place.
            return _skins;
        }

        public RewardCollectionSkin GetSkinWithId(uint id)
        {
            // Scans the set for a matching Id; null if none, so callers must check before use.
            return _skins.FirstOrDefault(skin => skin.Id == id);
        }

        protected override void OnAddContentData(IEnumerable<RewardCollectionSkinVO> content)
        {
            _skins.Clear();
            foreach (var vo in content)
            {
                _skins.Add(new RewardCollectionSkin(vo));
            }
        }
    }
}
