/*
 * Checks the free-text reason given for receiving extra units: after trimming it must be 3 to 500
 * characters long and contain at least one letter or digit.
 */
using System;
using System.Linq;

namespace OMS.Shared.Common
{
    public static class ExtraReceiptReasonPolicy
    {
        public const int MinLength = 3;
        public const int MaxLength = 500;

        public static string Normalize(string reason)
        {
            return reason == null ? null : reason.Trim();
        }

        public static bool IsValid(string reason)
        {
            var normalized = Normalize(reason);
            if (string.IsNullOrEmpty(normalized))
            {
                return false;
            }

            // Length is counted after trimming, so "  ab  " is rejected as two characters.
            if (normalized.Length < MinLength || normalized.Length > MaxLength)
            {
                return false;
            }

            // Rejects reasons made only of symbols; "..." passes the length check but fails here.
            return normalized.Any(char.IsLetterOrDigit);
        }

        public static string ValidationMessage
        {
            get
            {
                return $"Enter a reason of at least {MinLength} characters saying why the extra units are being received.";
            }
        }
    }
}
