/*
 * Holds the games parsed from game content and finds them by id or slug; each load discards the
 * previous set before adding the new games.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Content;
using GalnoRex.Content;
using Zenject;

namespace Common.Repositories
{
    /// <summary>
    /// Repository that parses and holds games.
    /// </summary>
    public sealed class GamesRepository: BaseRepository<GameVO>
    {
        private HashSet<Game> _games = new HashSet<Game>();

        [Inject]
        public GamesRepository(ContentManager contentManager, ContentUsageTracker contentUsage) : base(ContentType.game, contentManager, contentUsage)
        {
        }

        protected override void OnAddContentData(IEnumerable<GameVO> content)
        {
            _games.Clear();
            foreach (var vo in content)
            {
                _games.Add(new Game(vo));
            }
        }

        public IEnumerable<Game> GetGames()
        {
            // Returns the held set itself; a later content load clears and refills this same
            // instance.
            return _games;
        }

        public Game GetGameWithId(uint id)
        {
            return _games.FirstOrDefault(game => game.Id == id);
        }

        public Game GetGameWithSlug(string slug)
        {
            // Ordinal string equality, so slug matching is case-sensitive; null if none matches.
            return _games.FirstOrDefault(game => game.Slug == slug);
        }
    }
}
