using System;

namespace GalnoRex.Content {
	public static class ContentItemVOExtensions {
		/// <summary>
		/// A null filter means the item is shown in every country.
		/// </summary>
		public static bool IsAvailableForCountry(this IContentItemVO item, string countryCode) {
			if (item.country_filter == null) { // If country filter is null, the item is not filtered by country.
				return true;
			}
			return item.country_filter.IsAvailableForCountry(countryCode);
		}

		/// <summary>
		/// A null item is never published; a null publish_start means already published, compared
		/// against UTC now.
		/// </summary>
		public static bool IsPublished(this IContentItemVO item) {
			return item != null
				&& (item.publish_start == null || item.publish_start <= DateTimeOffset.UtcNow);
		}
	}
}
