/*
 * Maps a restriction key string to a badge background brush. When the converter parameter is "fg"
 * in any case, it maps the key to a text brush that contrasts with that badge instead. Key
 * matching is exact and case-sensitive.
 */
using System.Windows.Data;
using System.Windows.Media;

namespace OMS.Converters.BrushConverters
{
    public class RestrictionBadgeBrushConverter : IValueConverter
    {
        public Brush AccountLock { get; set; }

        public Brush Overridden { get; set; }

        public Brush ApprovedOverride { get; set; }

        public Brush DepositDue { get; set; }

        public Brush ShippingDue { get; set; }

        public Brush PastDue { get; set; }

        public Brush CreditHold { get; set; }

        public Brush PastDueWarning { get; set; }

        public Brush LightText { get; set; }

        public Brush DarkText { get; set; }

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // These three keys get DarkText as foreground; every other key, unknown ones included,
            // gets LightText.
            static bool IsYellow(string v) =>
                v == "past-due" ||
                v == "credit-hold" ||
                v == "past-due-warning";

            // A null or non-string value becomes an empty key. That key falls to the Transparent
            // default, or to LightText for foreground.
            string key = value as string ?? string.Empty;

            // Optional: caller can ask for foreground when needed
            if (string.Equals(parameter as string, "fg", System.StringComparison.OrdinalIgnoreCase))
            {
                return IsYellow(key) ? DarkText : LightText;
            }

            return key switch
            {
                "account-lock" => AccountLock,
                "overridden" => Overridden,
                "approved-override" => ApprovedOverride,
                "deposit-due" => DepositDue,
                "shipping-due" => ShippingDue,
                "past-due" => PastDue,
                "credit-hold" => CreditHold,
                "past-due-warning" => PastDueWarning,
                _ => Brushes.Transparent
            };
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only; binding back from a brush is not supported.
            throw new System.NotImplementedException();
        }
    }
}
