/*
 * Holds map locations built from map location content and gives them out all at once or by id.
 * Every load empties the set first, so only the latest content is kept.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Content;
using GalnoRex.Content;
using Zenject;

namespace Common.Repositories
{
    /// <summary>
    /// Repository that parses and holds information about map locations.
    /// </summary>
    public sealed class MapLocationRepository : BaseRepository<MapLocationVO>
    {
        private HashSet<MapLocation> _locations = new HashSet<MapLocation>();

        [Inject]
        public MapLocationRepository(ContentManager contentManager, ContentUsageTracker contentUsage) : base(
            ContentType.map_location, contentManager, contentUsage)
        {
        }

        protected override void OnAddContentData(IEnumerable<MapLocationVO> content)
        {
            _locations.Clear();
            foreach (var vo in content)
            {
                _locations.Add(new MapLocation(vo));
            }
        }

        public IEnumerable<MapLocation> GetAllLocations()
        {
            return _locations;
        }

        public MapLocation GetLocationById(uint id)
        {
            // First location whose Id equals the argument, scanning the set; null when there is
            // none, including before any content has loaded.
            return _locations.FirstOrDefault(s => s.Id == id);
        }
    }
}
