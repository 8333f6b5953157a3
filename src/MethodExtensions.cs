/*
 * Small formatting helpers for numbers, time spans and capitalization.
 */
using System;
using UnityEngine;

public static class MethodExtensions
{
    public static string ToStringN0(this int value)
    {
        // Under a culture that groups digits with commas, 1234567 becomes 1.234.567.
        return value.ToString("N0").Replace(',','.');
    }
    public static string ToMM_ss(this TimeSpan value)
    {
        // Hours are dropped, so 1:02:05 gives 02:05.
        return value.ToString(@"mm\:ss");
    }
    public static string ToVietHoaChuCaiDau(this string value)
    {
        // An empty string throws here. "hELLO" becomes "Hello".
        string firtCharacter = char.ToUpper(value[0]).ToString();
        string restsString = value.Substring(1, value.Length - 1);
        restsString = restsString.ToLower();
        return firtCharacter + restsString;
    }
}
