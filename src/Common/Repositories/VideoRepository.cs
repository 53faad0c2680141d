/*
 * Holds episode videos from story content in a list, in the order the content supplies them, and
 * returns them all or one by id. Each load clears the list before adding the new episodes.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Content;
using GalnoRex.Content;
using Zenject;

namespace Common.Repositories
{
    /// <summary>
    /// Repository that parses and holds information about episode videos
    /// </summary>
    public sealed class VideoRepository : BaseRepository<VideoVO>
    {
        private readonly List<EpisodeVideo> _allEpisodes = new List<EpisodeVideo>();

        [Inject]
        public VideoRepository(ContentManager contentManager, ContentUsageTracker contentUsage) : base(
            ContentType.story, contentManager, contentUsage)
        {
        }

        protected override void OnAddContentData(IEnumerable<VideoVO> content)
        {
            _allEpisodes.Clear();
            foreach (var vo in content)
            {
                var tale = new EpisodeVideo(vo);
                _allEpisodes.Add(tale);
            }
        }

        public IEnumerable<EpisodeVideo> GetAllEpisodes()
        {
            return _allEpisodes;
        }

        public EpisodeVideo GetEpisodeById(uint id)
        {
            // Returns the first episode with the id, so if content repeats an id the earlier one
            // wins; null if absent.
            return _allEpisodes.FirstOrDefault(e => e.Id == id);
        }
    }
}
