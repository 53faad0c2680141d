using System.Collections.Generic;
using System.Linq;
using Common.Content;
using GalnoRex.Content;
using GalnoRex.Content.ContentItem;
using Zenject;

namespace Common.Repositories
{
    /// <summary>
    /// Repository that parses and holds dialogues specific to tutorial.
    /// </summary>
    public sealed class TutorialDialogueRepository : BaseRepository<TutorialDialogueVO>
    {
        private readonly HashSet<TutorialDialogue> _tutorialDialogues = new HashSet<TutorialDialogue>();

        /// <summary>
        /// Content is loaded from the game_event type, not a tutorial-specific type.
        /// </summary>
        [Inject]
        public TutorialDialogueRepository(ContentManager contentManager, ContentUsageTracker contentUsage) : base(
            ContentType.game_event, contentManager, contentUsage)
        {
        }
        
        /// <summary>
        /// Get a dialogue given a tag.
        /// </summary>
        /// <param name="tag">Tag to search for</param>
        /// <returns>A dialogue from the given tag</returns>
        public IEnumerable<Dialogue> GetDialogueForTag(string tag)
        {
            // Only the first entry with a matching tag is used; with no match an empty sequence is
            // returned instead of null.
            var dialogue = _tutorialDialogues.FirstOrDefault(t => t.Tag == tag);
            // Dialogues are built lazily, so each enumeration creates new Dialogue objects.
            return dialogue != null ? dialogue.Dialogues.Select(vo => new Dialogue(vo, tag)) : Enumerable.Empty<Dialogue>();
        }

        protected override void OnAddContentData(IEnumerable<TutorialDialogueVO> content)
        {
            // Each content update replaces all dialogues.
            _tutorialDialogues.Clear();
            foreach (var dialogue in content.Select(vo => new TutorialDialogue(vo)))
            {
                _tutorialDialogues.Add(dialogue);
            }
        }
    }
}
