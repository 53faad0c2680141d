/*
 * Makes a short display text for a number by dividing by 1000 once per suffix step, up to T at
 * most, and then flooring to one decimal.
 */
using System.Globalization;
using UnityEngine;

/// <summary>
/// Short texts for big numbers: 999 stays 999, 1500 becomes 1.5K, 2000000 becomes 2M.
/// </summary>
public static class BigNumberExtentions
{
    private static readonly string[] Suffixes = { "", "K", "M", "B", "T" };

    public static string FormatBigNumber(this float value)
    {
        int suffix = 0;
        while (Mathf.Abs(value) >= 1000f && suffix < Suffixes.Length - 1)
        {
            value /= 1000f;
            suffix++;
        }

        // Values are floored, not rounded. 1999 becomes 1.999 and shows as 1.9K, and 999999 shows
        // as 999.9K, not 1M.
        return suffix == 0
            ? Mathf.FloorToInt(value).ToString(CultureInfo.InvariantCulture)
            : (Mathf.Floor(value * 10f) / 10f).ToString("0.#", CultureInfo.InvariantCulture) + Suffixes[suffix];
    }

    public static string FormatBigNumber(this int value)
    {
        return ((float)value).FormatBigNumber();
    }
}
