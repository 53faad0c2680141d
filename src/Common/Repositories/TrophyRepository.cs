/*
 * Holds trophies built from trophy content and returns them all; there is no lookup by id. Each
 * load clears the set before adding the new trophies, so only the latest content remains.
 */
using System.Collections.Generic;
using Common.Content;
using GalnoRex.Content;
using Zenject;

namespace Common.Repositories
{
    /// <summary>
    /// Repository that parses and holds trophies
    /// </summary>
    public sealed class TrophyRepository : BaseRepository<TrophyVO>
    {
        [Inject]
        public TrophyRepository(ContentManager contentManager, ContentUsageTracker contentUsage) : base(
            ContentType.trophy, contentManager, contentUsage)
        {
        }

        private HashSet<Trophy> _trophies = new HashSet<Trophy>();

        protected override void OnAddContentData(IEnumerable<TrophyVO> content)
        {
            _trophies.Clear();
            foreach (var vo in content)
            {
                _trophies.Add(new Trophy(vo));
            }
        }

        public IEnumerable<Trophy> GetAllTrophies()
        {
            // Returns the held set itself, not a snapshot.
            return _trophies;
        }
    }
}
