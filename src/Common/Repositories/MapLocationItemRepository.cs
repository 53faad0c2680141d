/*
 * Holds location items built from map location item content in a list and serves them whole or by
 * id. A load clears the list before filling it, so the list keeps content order and can hold
 * duplicates.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Content;
using GalnoRex.Content;
using Zenject;

namespace Common.Repositories
{
    /// <summary>
    /// Repository that parses and holds information about items.
    /// </summary>
    public sealed class MapLocationItemRepository : BaseRepository<MapLocationItemVO>
    {
        [Inject]
        public MapLocationItemRepository(ContentManager contentManager, ContentUsageTracker contentUsage) : base(
            ContentType.map_location_item, contentManager, contentUsage)
        {
        }

        List<LocationItem> _locationItems = new List<LocationItem>();
        protected override void OnAddContentData(IEnumerable<MapLocationItemVO> content)
        {
            _locationItems.Clear();
            foreach (var vo in content)
            {
                _locationItems.Add(new LocationItem(vo));
            }
        }

        public List<LocationItem> GetAllLocationItems()
        {
            // Hands out the stored list itself, so callers that modify it change what this
            // repository holds.
            return _locationItems;
        }

        public LocationItem GetLocationItemOfId(uint id)
        {
            return _locationItems.FirstOrDefault((item => item.Id == id));
        }
    }
}
