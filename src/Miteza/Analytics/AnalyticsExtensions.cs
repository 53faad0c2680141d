/*
 * Turns enum values into report labels by replacing underscores with spaces; content types also
 * get the "adbp:" prefix, so none becomes "adbp:none".
 */
using System;
using UnityEngine;

namespace Miteza.Analytics
{
	public static class AnalyticsExtensions
	{
		public static string ToLabel(this AnalyticsSubSection value)
		{
			var stringValue = value.ToString();
			return stringValue.Replace("_", " ");
		}

		public static string ToLabel(this AnalyticsContentType value)
		{
			var stringValue = value.ToString();
			return string.Format("adbp:{0}", stringValue.Replace("_", " "));
		}
	}
}
