/*
 * Keeps every character built from the loaded character content and serves lookups over them: all
 * characters, only those whose IsValid holds, or one by id. Each content load replaces the whole
 * set.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Content;
using GalnoRex.Content;
using Zenject;
using Character = Common.Content.Character;

namespace Common.Repositories
{
    /// <summary>
    /// Repository that parses and holds valid characters
    /// </summary>
    public sealed class CharacterRepository : BaseRepository<CharacterVO>
    {
        [Inject]
        public CharacterRepository(ContentManager contentManager, ContentUsageTracker contentUsage) : base(
            ContentType.character, contentManager, contentUsage)
        {
        }

        private readonly HashSet<Character> _characters = new HashSet<Character>();

        /// <summary>
        /// Rebuilds the set from scratch, so characters absent from the new content disappear; an
        /// empty sequence leaves no characters.
        /// </summary>
        protected override void OnAddContentData(IEnumerable<CharacterVO> content)
        {
            _characters.Clear();
            foreach (var vo in content)
            {
                _characters.Add(new Character(vo));
            }
        }

        public IEnumerable<Character> GetAllCharacters()
        {
            return _characters;
        }

        public IEnumerable<Character> GetAllValidCharacters()
        {
            return _characters.Where(character => character.IsValid);
        }

        public Character GetCharacterById(uint id)
        {
            // Linear scan; returns null when no character has the id.
            return _characters.FirstOrDefault(c => c.Id == id);
        }
    }
}
