/*
 * Holds the character videos that the content system delivers, each wrapped as a VlogVideo, and
 * serves them whole or by id. Every delivery replaces the previous set rather than adding to it.
 */
using System.Collections.Generic;
using System.Linq;
using GalnoRex.Content;
using Common.Content;


namespace Common.Repositories
{
    public sealed class VlogRepository : BaseRepository<CharacterVideoVO>
    {
        private HashSet<VlogVideo> _videos = new HashSet<VlogVideo>();

        [Zenject.Inject]
        public VlogRepository(ContentManager contentManager, ContentUsageTracker contentUsage) :
            base(GalnoRex.Content.ContentType.character_video, contentManager, contentUsage)
        { }

        protected override void OnAddContentData(IEnumerable<CharacterVideoVO> content)
        {
            // Cleared first so a reload leaves only the current batch, not videos from an earlier
            // delivery.
            _videos.Clear();
            foreach (CharacterVideoVO vo in content)
            {
                VlogVideo vlogVideo = new VlogVideo(vo);
                _videos.Add(vlogVideo);
            }
        }

        public IEnumerable<VlogVideo> GetVlogs()
        {
            return _videos;
        }

        public VlogVideo GetVlogById(uint id)
        {
            // Linear scan over the set; returns default when no video has the id.
            return _videos.FirstOrDefault(video => video.Id == id);
        }
    }
}
