/*
 * String helpers for formatting, parsing enums, cleaning text and comparing addresses, plus a
 * prefix-based card type check. CompareAddresses relies on ClearAddressLine, and
 * CheckCreditCardType relies on StartInRange for its numeric prefix ranges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using OMS.Models.Shared.Enums.Payment;

namespace OMS.Utils.Extensions;

public static class StringExtension
{
    /// <summary>
    /// string.Format with this text as the format.
    /// </summary>
    public static string FormatWith(this string format, params object[] args)
    {
        return string.Format(format, args);
    }

    /// <summary>
    /// The enum value the text names (case ignored); null when the text is empty or names none.
    /// </summary>
    public static T? ToOptionalEnum<T>(this string? str) where T : struct, Enum
    {
        // TryParse also accepts numeric text, so "999" parses to an undefined value; IsDefined
        // turns that case into null.
        return Enum.TryParse<T>(str, true, out var value) && Enum.IsDefined(value) ? value : null;
    }

    public static string? ClearSpecialSymbols(this string? str)
    {
        // Only the ESC control character is removed; null stays null.
        return str?.Replace("\x1B", string.Empty);
    }

    /// <summary>
    /// First argument that is not null, empty or whitespace; null when all are blank or none are
    /// given.
    /// </summary>
    public static string? Coalesce(params string[] text)
    {
        string? textCoal = null;

        foreach (var txt in text)
        {
            if (string.IsNullOrWhiteSpace(txt)) continue;

            textCoal = txt;
            break;
        }

        return textCoal;
    }

    public static string ClearAddressLine(this string address)
    {
        // Null or empty input is returned unchanged, so the regex never sees it.
        if (string.IsNullOrEmpty(address))
        {
            return address;
        }

        // Drops every character outside the class, including spaces and periods: "12 Main St."
        // becomes "12MainSt".
        var rgx = new Regex("[^a-zA-Z0-9-\\//]");
        address = rgx.Replace(address, "");

        return address;
    }

    /// <summary>
    /// Both empty counts as equal; exactly one empty counts as different. Otherwise the cleaned
    /// forms are compared case-insensitively, so "12 Main St." matches "12 main st".
    /// </summary>
    public static bool CompareAddresses(string address1, string address2)
    {
        if (string.IsNullOrEmpty(address1) && string.IsNullOrEmpty(address2))
        {
            return true;
        }

        if (string.IsNullOrEmpty(address1) || string.IsNullOrEmpty(address2)) return false;

        var addr1 = address1.ClearAddressLine();
        var addr2 = address2.ClearAddressLine();

        return addr1.Equals(addr2, StringComparison.InvariantCultureIgnoreCase);
    }

    /// <summary>
    /// Null or empty input keeps startType. Otherwise the first matching prefix rule wins, in the
    /// order written: "3530…" misses Amex and Diners and lands on Jcb, while "3600…" stops at
    /// Diners. Input matching no rule, including non-digit text, gives None.
    /// </summary>
    public static CreditCardTypes? CheckCreditCardType(this string? creditCardNumber, CreditCardTypes? startType)
    {
        var type = startType;

        if (!string.IsNullOrEmpty(creditCardNumber) && creditCardNumber.Length > 0)
        {
            if (creditCardNumber.StartsWith("4"))
                type = CreditCardTypes.Visa;
            else if (StartInRange(creditCardNumber, 51, 55))
                type = CreditCardTypes.MasterCard;
            else if (creditCardNumber.StartsWith("34") || creditCardNumber.StartsWith("37"))
                type = CreditCardTypes.AmericanExpress;
            else if (creditCardNumber.StartsWith("6011") || StartInRange(creditCardNumber, 644, 649) ||
                     creditCardNumber.StartsWith("65"))
                type = CreditCardTypes.Discover;
            else if (creditCardNumber.StartsWith("30") || creditCardNumber.StartsWith("36") ||
                     creditCardNumber.StartsWith("38") || StartInRange(creditCardNumber, 300, 305))
                type = CreditCardTypes.Diners;
            else if (creditCardNumber.StartsWith("31") || StartInRange(creditCardNumber, 3528, 3589))
                type = CreditCardTypes.Jcb;
            else
                type = CreditCardTypes.None;
        }

        return type;
    }

    /// <summary>
    /// Tests each number in the range as a text prefix, so 51–55 checks "51" to "55" and 3528–3589
    /// runs 62 StartsWith calls.
    /// </summary>
    private static bool StartInRange(string creditCardNumber, long startNumber, long endNumber)
    {
        for (var i = startNumber; i <= endNumber; ++i)
            if (creditCardNumber.StartsWith($"{i}"))
            {
                return true;
            }

        return false;
    }
}

/// <summary>
/// Null-safe forms of the LINQ element calls.
/// </summary>
public static class EnumerableWrapperExtensions
{
    /// <summary>
    /// The first element, or default when the sequence is null or empty.
    /// </summary>
    public static T FirstOrDefaultWrapper<T>(this IEnumerable<T>? source)
    {
        return source == null ? default : source.FirstOrDefault();
    }
}
