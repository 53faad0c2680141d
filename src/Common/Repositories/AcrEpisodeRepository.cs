/*
 * Holds AcrEpisode objects rebuilt from episode content on each sync. Lookups by id or by one of
 * an episode's AcrCodes are linear scans over the set.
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
    public sealed class AcrEpisodeRepository : BaseRepository<AcrEpisodeVO>
    {
        HashSet<AcrEpisode> _episodes = new HashSet<AcrEpisode>();

        [Inject]
        public AcrEpisodeRepository(ContentManager contentManager,
            ContentUsageTracker contentUsage) :
            base(ContentType.episode, contentManager, contentUsage)
        {
        }

        protected override void OnAddContentData(IEnumerable<AcrEpisodeVO> content)
        {
            _episodes.Clear();
            foreach (var vo in content)
            {
                _episodes.Add(new AcrEpisode(vo));
            }
        }

        public IEnumerable<AcrEpisode> GetList()
        {
            return _episodes;
        }

        public AcrEpisode GetEpisodeById(uint id)
        {
            // Returns null when no episode matches. If several share an id, the one returned
            // depends on the set's enumeration order.
            return _episodes.FirstOrDefault(ep => ep.Id == id);
        }

        public bool HasEpisodeWithAcrCode(string acrCode)
        {
            return _episodes.Any(ep => ep.AcrCodes.Contains(acrCode));
        }

        public AcrEpisode GetEpisodeFromAcrCode(string acrCode)
        {
            // Returns null when no episode lists the code. If several do, the first in set
            // enumeration order is returned.
            var ep = _episodes.FirstOrDefault(episode => episode.AcrCodes.Contains(acrCode));
            return ep;
        }
    }
}
