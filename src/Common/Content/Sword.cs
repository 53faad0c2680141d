using System;
using GalnoRex.Content;

namespace Common.Content
{
	/// <summary>
	/// A sword the content sync delivered.
	/// </summary>
	public sealed class Sword : IContentItem
	{
		private readonly SwordVO _vo;

		public Sword(SwordVO vo)
		{
			_vo = vo;
		}

		public uint Id
		{
			get { return _vo.id; }
		}

		public bool Locked
		{
			get { return _vo.locked; }
		}

		public string Slug
		{
			get { return _vo.slug; }
		}

		public string Name
		{
			get { return _vo.name; }
		}

		public string ImageUrl
		{
			get { return _vo.image; }
		}

		/// <summary>
		/// Sold in the shop.
		/// </summary>
		public bool Shop
		{
			get { return _vo.shop; }
		}

		/// <summary>
		/// Open to every player, whether or not the player has unlocked it.
		/// </summary>
		public bool Common
		{
			get { return _vo.common; }
		}

		/// <summary>
		/// Given for watching an ad.
		/// </summary>
		public bool IsAd
		{
			get { return _vo.ad; }
		}

		/// <summary>
		/// Sponsored, and now within the sponsorship period; a missing bound leaves that side open.
		/// </summary>
		public bool IsSponsorShipActive
		{
			get
			{
				var now = DateTimeOffset.UtcNow;
				return _vo.sponsored
					&& (_vo.sponsored_start == null || _vo.sponsored_start <= now)
					&& (_vo.sponsored_end == null || _vo.sponsored_end > now);
			}
		}
	}
}
