/*
 * Holds the community games from content and answers time-based questions about them: which game
 * is running now, which starts next, and whether any is active. The current-game check feeds
 * GetCurrentGameId, which in turn feeds HasActiveGame. All comparisons use UTC now at the moment
 * of the call, so results change as time passes without any reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Content;
using GalnoRex.Content;
using Debug = UnityEngine.Debug;

namespace Common.Repositories
{
    /// <summary>
    /// Repository that parses and holds community game information
    /// </summary>
    public sealed class CommunityGameRepository : BaseRepository<CommunityGameVO>
    {
        public CommunityGameRepository(ContentManager contentManager, ContentUsageTracker contentUsage) : base(
            ContentType.community_game, contentManager, contentUsage)
        {
        }

        private HashSet<CommunityGame> _games = new HashSet<CommunityGame>();

        /// <summary>
        /// Replaces all held games on each load; lookups afterwards only see the new content.
        /// </summary>
        protected override void OnAddContentData(IEnumerable<CommunityGameVO> content)
        {
            _games.Clear();
            foreach (var vo in content)
            {
                _games.Add(new CommunityGame(vo));
            }
        }

        public CommunityGame GetGameWithId(uint id)
        {
            return _games.FirstOrDefault(game => game.Id == id);
        }

        public bool HasContent()
        {
            return _games.Count > 0;
        }

        public CommunityGame GetCurrentGame()
        {
            // Both bounds are exclusive and both dates must be set: a game starting at 10:00 and
            // ending at 12:00 counts at 11:00 but not at exactly 10:00 or 12:00. If several
            // overlap, whichever the set yields first wins.
            var game = _games.FirstOrDefault(vo => vo.StartDate is DateTimeOffset start && start < DateTimeOffset.UtcNow &&
                                                   vo.EndDate is DateTimeOffset end && end > DateTimeOffset.UtcNow);
            if (game == null)
            {
                Debug.Log("No current game found");
                return null;
            }

            return game;
        }
        
        public  CommunityGame GetNextGame()
        {
            // Picks the soonest future game; games without a start date are skipped.
            var game = _games.Where(vo => vo.StartDate is DateTimeOffset start && start > DateTimeOffset.UtcNow)
                             .OrderBy(vo => vo.StartDate)
                             .FirstOrDefault();
            if (game == null)
            {
                Debug.Log("No next game found");
                return null;
            }

            return game;
        }
        
        public uint? GetCurrentGameId()
        {
            return GetCurrentGame()?.Id;
        }

        /// <summary>
        /// Returns true if there is a game that is active at this time
        /// </summary>
        public bool HasActiveGame()
        {
            // With no games loaded this returns false without running the date scan.
            return HasContent() && GetCurrentGameId() != null;
        }
    }
}
