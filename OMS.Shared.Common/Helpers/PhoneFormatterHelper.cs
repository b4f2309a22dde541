using System.Text.RegularExpressions;

namespace OMS.Shared.Common.Helpers;

/// <summary>
/// Provides helpers for formatting phone numbers into a consistent readable format.
/// </summary>
public static class PhoneFormatterHelper
{
    private const string AllowedCharsPattern = @"^[0-9()\-\s]+$";
    private const string NonDigitPattern = @"\D";
    private const int MidSectionLength = 3;
    private const int ShortDigitsThreshold = 4;   // up to 4 digits → returned as-is (e.g., extension)
    private const int MediumDigitsThreshold = 7;  // 5–7 digits → NNN-XXXX

    /// <summary>
    /// Formats the given input into a phone number format:
    /// - ≤4 digits → digits only (e.g., extension)
    /// - 5–7 digits → NNN-XXXX
    /// - 8+ digits  → (N…) NNN-XXXX
    /// Returns the original input if it contains characters outside the allowed set.
    /// </summary>
    public static string TryFormatPhone(string input)
    {
        // Input with letters, plus signs or dots is handed back untouched rather than stripped to
        // digits.
        if (!CanFormat(input))
        {
            return input;
        }

        var digits = ExtractDigits(input);
        // A string of only dashes, spaces or parentheses passes the character check but leaves no
        // digits.
        if (string.IsNullOrEmpty(digits))
        {
            return input;
        }

        return FormatPhone(digits);
    }

    public static bool CanFormat(string input)
    {
        // Null and blank input are never formattable, so TryFormatPhone returns them unchanged.
        if (string.IsNullOrWhiteSpace(input))
        {
            return false;
        }

        return Regex.IsMatch(input, AllowedCharsPattern);
    }

    /// <summary>
    /// Strips all formatting from the given phone number, returning only the digits.
    /// </summary>
    public static string ExtractDigits(string input)
    {
        return string.IsNullOrEmpty(input) ? input : Regex.Replace(input, NonDigitPattern, "");
    }

    private static string FormatPhone(string digits)
    {
        if (string.IsNullOrEmpty(digits))
        {
            return string.Empty;
        }

        // ≤4 digits: return digits as-is (e.g., phone extensions)
        if (digits.Length <= ShortDigitsThreshold)
        {
            return digits;
        }

        // 5–7 digits: NNN-XXXX (e.g., 5551234 → 555-1234, 1234567 → 123-4567)
        if (digits.Length <= MediumDigitsThreshold)
        {
            // Everything but the last four digits becomes the first block, so 12345 becomes 1-2345
            // and 1234567 becomes 123-4567.
            var midLen = digits.Length - 4;
            return $"{digits[..midLen]}-{digits[midLen..]}";
        }

        // 8+ digits: (countryPart) NNN-XXXX
        // Country part = length - 7 (3 for a 10-digit standard US, 4 for an 11-digit with leading 1, etc.)
        var countryPart = digits[..^7];
        // The middle three digits start 7 from the end; with 10 digits 5551234567 this yields
        // (555) 123-4567.
        var midSection = digits.Substring(digits.Length - 7, MidSectionLength);
        var lastSection = digits[^4..];

        return $"({countryPart}) {midSection}-{lastSection}";
    }
}
