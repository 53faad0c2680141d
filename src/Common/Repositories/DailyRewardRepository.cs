/*
 * Holds daily rewards built from content and returns one by id, treating id 0 as a request for the
 * first reward held. Each load clears and refills the set.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Content;
using GalnoRex.Content;
using Zenject;

namespace Common.Repositories
{
    /// <summary>
    /// Repository that parses and holds rewards for daily rewards
    /// </summary>
    public sealed class DailyRewardRepository : BaseRepository<DailyRewardVO>
    {
        private HashSet<DailyReward> _rewards = new HashSet<DailyReward>();

        [Inject]
        public DailyRewardRepository(ContentManager contentManager, ContentUsageTracker contentUsage) : base(
            ContentType.daily_reward, contentManager, contentUsage)
        {
        }

        protected override void OnAddContentData(IEnumerable<DailyRewardVO> content)
        {
            _rewards.Clear();
            foreach (var vo in content)
            {
                _rewards.Add(new DailyReward(vo));
            }
        }

        public DailyReward GetDailyReward(uint id)
        {
            // Id 0 uses First, which throws InvalidOperationException when no rewards are loaded;
            // any other unknown id gives null.
            return id == 0 ? _rewards.First() : _rewards.FirstOrDefault(d => d.Id == id);
        }
    }
}
