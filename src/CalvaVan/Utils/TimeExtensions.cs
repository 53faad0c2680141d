using System;

namespace CalvaVan.Utils
{
    /// <summary>
    /// Conversions of the backend's time values.
    /// </summary>
    public static class TimeExtensions
    {
        /// <summary>
        /// A unix time in seconds, as the backend sends it, as a point in time in UTC.
        /// </summary>
        public static DateTimeOffset ToDateTimeOffset(this long unixTimeSeconds)
        {
            return DateTimeOffset.FromUnixTimeSeconds(unixTimeSeconds);
        }
    }
}
