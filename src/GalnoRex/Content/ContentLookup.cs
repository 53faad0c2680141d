/*
 * Resolves an image URL or display name from a content id and ContentType, using character, video
 * and sword repositories injected by Zenject. Only the character, story and sword types are routed
 * to a repository.
 */
using Common.Repositories;
using UnityEngine;
using Zenject;

namespace GalnoRex.Content {
	public class ContentLookup {

		private readonly CharacterRepository _characterRepository;
		private readonly VideoRepository _videoRepository;
		private readonly SwordRepository _swordRepository;
		
		/// <summary>
		/// Zenject calls this constructor, and the three repositories are kept for every later
		/// lookup.
		/// </summary>
		[Inject]
		public ContentLookup(CharacterRepository characterRepository, VideoRepository videoRepository, SwordRepository swordRepository) {
			_characterRepository = characterRepository;
			_videoRepository = videoRepository;
			_swordRepository = swordRepository;
		}
		
		/// <summary>
		/// Picks the repository from contentType and reads the matching image field: FullImage for
		/// characters, ThumbnailUrl for stories, ImageUrl for swords. Any other type returns null.
		/// For example, (5, ContentType.story) returns episode 5's ThumbnailUrl.
		/// </summary>
		public string GetImageUrlForContent(uint id, ContentType contentType) {
			switch (contentType) {
				case ContentType.character:
					return _characterRepository.GetCharacterById(id).FullImage;
				case ContentType.story:
					return _videoRepository.GetEpisodeById(id).ThumbnailUrl;
				case ContentType.sword:
					return _swordRepository.GetSwordById(id).ImageUrl;
				default:
					return null;
			}
		}

		/// <summary>
		/// For other content types the name falls back to the enum name, for example "episode".
		/// </summary>
		public string GetNameForContent(uint id, ContentType contentType) {
			// Story ids are looked up as episodes, so (5, ContentType.story) returns episode 5's
			// Title.
			switch (contentType) {
				case ContentType.character:
					return _characterRepository.GetCharacterById(id).Name;
				case ContentType.story:
					return _videoRepository.GetEpisodeById(id).Title;
				case ContentType.sword:
					return _swordRepository.GetSwordById(id).Name;
				default:
					return contentType.ToString();
			}
		}
	}
}
