using System.Globalization;
using UnityEngine;

/// <summary>
/// Prices in splints, the game's currency: whole amounts with thousands separators, for example
/// 1250 becomes "1,250"; a part of a splint is rounded up, as it still has to be paid.
/// </summary>
public static class CurrencyExtensions
{
    public static string FormatCurrency(this float value)
    {
        return Mathf.CeilToInt(value).ToString("N0", CultureInfo.InvariantCulture);
    }
}
