/*
 * Formats amounts and names for display: grouped digits, K/M/B abbreviations, space-separated
 * groups and ellipsis truncation. Every method is static and stateless.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Globalization;


public class TextUtils : MonoBehaviour
{

    /// <summary>
    /// Kept sorted ascending by threshold, so AbbreviateNumber walks it from the end and tries the
    /// largest unit first.
    /// </summary>
    private static readonly SortedDictionary<long, string> abbrevations = new SortedDictionary<long, string>
        {
            { 1000, "K" },
            { 1000000, "M" },
            { 1000000000, "B" }
        };

    public static string AbbreviateNumber(float number)
    {
        for (int i = abbrevations.Count - 1; i >= 0; i--)
        {
            var pair = abbrevations.ElementAt(i);
            if (Mathf.Abs(number) >= pair.Key)
            {
                // Floors rather than rounds: 2,750,000 gives "2M" and 1,999 gives "1K", while
                // -1,500 floors to "-2K".
                var roundedNumber = Mathf.FloorToInt(number / pair.Key);
                return roundedNumber.ToString() + pair.Value;
            }
        }
        return number.ToString();
    }

    public static string FormatMoneyWithAbbreviateNumber(float money)
    {
        // Non-negative values below one million keep full digits, so 999,999 shows as "999,999" in
        // the current culture. 1,000,000 and all negative values go through AbbreviateNumber.
        if (money >=0 && money < 1000000)
        {
            return FormatChips(money);
        }
        return AbbreviateNumber(money);
    }

    public static string FormatChips(double chips)
    {
        return string.Format("{0:n0}", chips);
    }

    public static string FormatMoney(long money)
    {
        return string.Format("{0:n0}", money);
    }

    public static string FormatPrice(double value)
    {
        return string.Format("{0:n}", value);
    }

    public static string FormatMoneySpace(long money)
    {
        // Clones the invariant format so that setting a space separator leaves the shared culture
        // untouched; 1234567 becomes "1 234 567".
        NumberFormatInfo numberFormatInfo = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
        numberFormatInfo.NumberGroupSeparator = " ";
        return money.ToString("#,0", numberFormatInfo);
    }

    public static string FormatMoneySpace(float money)
    {
        NumberFormatInfo numberFormatInfo = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
        numberFormatInfo.NumberGroupSeparator = " ";
        return money.ToString("#,0", numberFormatInfo);
    }

    public static string FormatName(string name, int maxLength)
    {
        if (string.IsNullOrEmpty(name) || maxLength < 0)
        {
            return string.Empty;
        }
        if (maxLength > name.Length)
        {
            return name;
        }

        // Keeps maxLength - 3 characters plus "...", so the result is maxLength long. A name
        // exactly maxLength long is still cut: "PlayerAB" with maxLength 8 becomes "Playe...".
        return name.Substring(0, maxLength - 3) + "...";
    }

    public static string FormatName(string name, int maxLength, int subChar)
    {
        if (string.IsNullOrEmpty(name) || maxLength < 0)
        {
            return string.Empty;
        }
        if (maxLength > name.Length)
        {
            return name;
        }

        return name.Substring(0, maxLength - subChar) + "...";
    }
}
