/*
 * Keeps Achievement objects built from the achievement items that BaseRepository has synced and
 * filtered. Each sync clears and refills the same HashSet. GetAllAchievements returns that set
 * itself, so an enumerable taken earlier shows the new contents after a sync.
 */
using System.Collections.Generic;
using Zenject;
using Common.Content;
using RSG;
using CalvaVan.Utils;

using GalnoRex.Content;

namespace Common.Repositories
{
    public class AchievementRepository :
        BaseRepository<AchievementVO>
    {
        private HashSet<Achievement> _achievements = new HashSet<Achievement>();

        [Inject]
        public AchievementRepository(
            ContentManager contentManager,
            ContentUsageTracker contentUsage) :
            base(ContentType.achievement, contentManager, contentUsage)
        {
        }

        protected override void OnAddContentData(IEnumerable<AchievementVO> content)
        {
            _achievements.Clear();
            foreach (var vo in content)
            {
                _achievements.Add(new Achievement(vo));
            }
        }

        public IEnumerable<Achievement> GetAllAchievements()
        {
            return _achievements;
        }
    }
}
