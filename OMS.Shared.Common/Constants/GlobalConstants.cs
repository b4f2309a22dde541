/*
 * Shared formats, separators, length limits and keys. Date and time patterns put the month first
 * and use a 12-hour clock with AM/PM, and DateTimeFormat and DateTimeShortFormat are the same
 * string.
 */
using System.Text.RegularExpressions;

namespace OMS.Shared.Common.Constants
{
    public class GlobalConstants
    {
        public const string Default = "Default";
        public const string NewLine = "\r\n";
        public const string DateFormat = "MM/dd/yyyy";
        public const string ShortFormat = "MM/dd";
        public const string TimeFormat = "hh:mm tt";
        /// <summary>
        /// The colon is escaped because TimeSpan custom format strings need literal characters
        /// escaped.
        /// </summary>
        public const string TimeSpanFormat = @"hh\:mm";
        public const string DateTimeFormat = "MM/dd/yyyy hh:mm tt";
        public const string DateTimeShortFormat = "MM/dd/yyyy hh:mm tt";

        public const char EmailDivider = ';';
        public const string EmailDividerString = ";";
        /// <summary>
        /// Splitting on these accepts either a comma or a semicolon between addresses.
        /// </summary>
        public static char[] EmailSeparators = new[] { ',', EmailDivider };
        /// <summary>
        /// Matches one leading "Fwd:", "Fw:", "FW:" or "Re:" in any case, with surrounding spaces.
        /// Repeated prefixes need repeated matching.
        /// </summary>
        public static readonly Regex EmailForwardPrefixPattern =
            new Regex(@"^\s*(?:Fwd?|FW|Re)\s*:\s*", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        public const int MaxCheckLength = 11;
        public const int MaxCustomerCheckLength = 20;
        public const int MaxInvoiceCustomerPoNumberLength = 25;
        public const int ItemNameMaxLength = 31;
        public const int ItemMasterSettingSeparatorMaxLength = 10;
        public const int ItemGenerationMaxRawCombinations = 50000;
        public const int ItemGenerationDefaultMaxItems = 100;
        public static readonly decimal DefaultQty = 1;

        public const string LoggerServerHeaderName = "Lg-Company-Token";

        /// <summary>
        /// Keys of dialog view parameters, read by name.
        /// </summary>
        public static class Dialog
        {
            public const string InputModel = "InputModel";
            public const string Total = "Total";
            public const string ReturnOnlyOnAccount = "ReturnOnlyOnAccount";
            public const string WarehouseId = "WarehouseId";
            public const string DiscountCampaign = "DiscountCampaign";
        }
    }
}
