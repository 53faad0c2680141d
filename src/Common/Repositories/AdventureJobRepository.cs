/*
 * Builds AdventureJob objects from time_game content on each sync, passing each one its position
 * in the synced list. The index counts from 0 over the items left after filtering, so the first
 * kept item gets 0 even if earlier raw items were dropped.
 */
using System.Linq;
using System.Collections.Generic;
using Zenject;
using Common.Content;
using RSG;
using CalvaVan.Utils;

using GalnoRex.Content;

namespace Common.Repositories
{
    public sealed class AdventureJobRepository :
        BaseRepository<TimeGameVO>
    {
        private HashSet<AdventureJob> _adventureJobs = new HashSet<AdventureJob>();

        [Inject]
        public AdventureJobRepository(
            ContentManager contentManager,
            ContentUsageTracker contentUsage) :
            base(ContentType.time_game, contentManager, contentUsage)
        {
        }

        public IEnumerable<AdventureJob> GetAllAdventureJobs()
        {
            return _adventureJobs;
        }

        public AdventureJob GetAdventureJobById(uint id)
        {
            // Returns null when no job has this id.
            return _adventureJobs.FirstOrDefault(j => j.Id == id);
        }

        protected override void OnAddContentData(IEnumerable<TimeGameVO> content)
        {
            _adventureJobs.Clear();
            int index = 0;
            foreach (var vo in content)
            {
                _adventureJobs.Add(new AdventureJob(vo, index++));
            }
        }
    }
}
