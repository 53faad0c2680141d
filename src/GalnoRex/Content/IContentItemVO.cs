using System;

namespace GalnoRex.Content {
	/// <summary>
	/// What every downloaded content item has: its id, the countries it is for and when it is
	/// published.
	/// </summary>
	public interface IContentItemVO {
		uint id { get; }

		CountryFilter country_filter { get; }

		DateTimeOffset? publish_start { get; }
	}
}
