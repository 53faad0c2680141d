using System.Collections.Generic;

namespace GalnoRex
{
	/// <summary>
	/// Short text forms of collections for logs and ToString.
	/// </summary>
	public static class CollectionExtensions
	{
		/// <summary>
		/// The items joined by ", " (the callers add their own brackets); null gives an empty string.
		/// </summary>
		public static string ToNiceString<T>(this IEnumerable<T> items)
		{
			return items == null ? string.Empty : string.Join(", ", items);
		}
	}
}
