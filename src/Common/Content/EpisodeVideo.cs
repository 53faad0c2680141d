/*
 * Wraps a VideoVO as an episode content item, exposing its fields and deciding at construction
 * whether it is playable: a plain part without a video URL marks it invalid.
 */
using System.Collections.Generic;
using System.Linq;
using GalnoRex.Content;

namespace Common.Content
{
	public class EpisodeVideo : IContentItem
	{
		public readonly IEnumerable<uint> RelatedSwords;
		private VideoVO _vo;

		public EpisodeVideo(VideoVO vo)
		{
			_vo = vo;

			// Deferred query: it runs again on each enumeration, so it reflects later changes to
			// the parts list, yielding the sword id of every choice in choice-type parts.
			RelatedSwords = from part in _vo.parts
				where part.type == VideoVO.VideoType.choice
				from choice in part.choices
				select choice.sword_id;

			Validate(_vo.parts);
		}

		public uint Id
		{
			get { return _vo.id; }
		}

		public bool Locked
		{
			get { return _vo.locked; }
		}

		public string Title
		{
			get { return _vo.name; }
		}

		public string Description
		{
			get { return _vo.description; }
		}

		public string ThumbnailUrl
		{
			get { return _vo.image; }
		}

		public int Season
		{
			get { return _vo.season; }
		}

		public int Episode
		{
			get { return _vo.episode; }
		}

		public List<VideoVO.Part> Parts
		{
			get { return _vo.parts; }
		}

		public bool IsValid { get; set; }

		public List<VideoVO.RewardCombination> RewardCombinations
		{
			get { return _vo.rewards_combinations; }
		}

		private void Validate(IEnumerable<VideoVO.Part> parts)
		{
			// Starts valid and stops at the first none-type part whose URL is null or empty; parts
			// of other types are not checked.
			IsValid = true;
			foreach (var p in parts)
			{
				if (p.type == VideoVO.VideoType.none && string.IsNullOrEmpty(p.videoUrl))
				{
					IsValid = false;
					return;
				}
			}
		}
	}
}
