/*
 * Holds tutorial videos from tutorial video content and finds one by name. A load clears the set
 * and adds one TutorialVideo per content item.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Content;
using GalnoRex.Content;
using GalnoRex.Content.ContentItem;
using Zenject;

namespace Common.Repositories
{
    /// <summary>
    /// Repository that parses and holds tutorial videos info.
    /// </summary>
    public sealed class TutorialVideoRepository : BaseRepository<TutorialVideoVO>
    {
        private readonly HashSet<TutorialVideo> _tutorialVideos = new HashSet<TutorialVideo>();

        [Inject]
        public TutorialVideoRepository(ContentManager contentManager, ContentUsageTracker contentUsage) : base(
            ContentType.tutorial_video, contentManager, contentUsage)
        {
        }

        public TutorialVideo GetTutorialVideo(string name)
        {
            // Exact, case-sensitive name comparison; returns null when no video matches or none
            // are loaded.
            return _tutorialVideos.FirstOrDefault(v => v.Name == name);
        }

        protected override void OnAddContentData(IEnumerable<TutorialVideoVO> content)
        {
            _tutorialVideos.Clear();
            // UnionWith adds every new video; items equal to one already added are kept once.
            _tutorialVideos.UnionWith(content.Select(vo => new TutorialVideo(vo)));
        }
    }
}
