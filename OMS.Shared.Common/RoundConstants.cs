namespace OMS.Shared.Common
{
    public static class RoundConstants
    {
        public const int RateConstant = 5;

        public const int MiniRateConstant = 2;
        public const int RateMinSymbolsConstant = 2;

        public const int TotalConstant = 2;
        public const int QtyConstant = 5;
        public const int LongQtyConstant = 5;

        public const int CbmConstant = 5;
        public const int QtyPerCaseConstant = 5;
        public const int WeightConstant = 1;
        public const int PiecesPerUnitConstant = 5;

        public static string RateStringFormat = "{0:#,0." + new string('0', RateMinSymbolsConstant) + new string('#', RateConstant - RateMinSymbolsConstant) + "}";
        public static string RateStringLongFormat = "{0:#,0." + new string('0', RateMinSymbolsConstant) + new string('#', LongQtyConstant) + "}";
        public static string RateStringFormatDisplayFormatString = "{0:#,0." + new string('0', RateMinSymbolsConstant) + new string('#', RateConstant - RateMinSymbolsConstant) + "}";
        public static string RateStringFormatSymbolMask = "###,###,###,###,###,##0." + new string('0', RateMinSymbolsConstant) + new string('#', RateConstant - RateMinSymbolsConstant);

        public static string RateWithCurrencySymbolStringFormat = "$" + "{0:#,0." + new string('0', RateMinSymbolsConstant) + new string('#', RateConstant - RateMinSymbolsConstant) + "}";
        public static string RateWithCurrencySymbolDisplayFormatString = "${0:#,0." + new string('0', RateMinSymbolsConstant) + new string('#', RateConstant - RateMinSymbolsConstant) + "}";
        public static string RateWithCurrencySymbolMask = "$###,###,###,###,###,##0." + new string('0', RateMinSymbolsConstant) + new string('#', RateConstant - RateMinSymbolsConstant);

        public static string RateWithCurrencySymbolMiniStringFormat = "$" + "{0:#,0." + new string('0', RateMinSymbolsConstant) + new string('#', 0) + "}";
        public static string RateWithCurrencySymbolMiniDisplayFormatString = "${0:#,0." + new string('0', RateMinSymbolsConstant) + new string('#', 0) + "}";
        public static string RateWithCurrencySymbolMiniMask = "$###,###,###,###,###,##0." + new string('0', RateMinSymbolsConstant) + new string('#', 0);

        public static string RateWithoutCurrencySymbolStringFormat = "{0:#,0." + new string('0', RateMinSymbolsConstant) + new string('#', RateConstant - RateMinSymbolsConstant) + "}";
        public static string RateWithoutCurrencySymbolDisplayFormatString = "{0:#,0." + new string('0', RateMinSymbolsConstant) + new string('#', RateConstant - RateMinSymbolsConstant) + "}";
        public static string RateWithoutCurrencySymbolMask = "###,###,###,###,###,##0." + new string('0', RateMinSymbolsConstant) + new string('#', RateConstant - RateMinSymbolsConstant);

        public static string RateWithPercentSymbolStringFormat = "{0:#,0." + new string('0', RateMinSymbolsConstant) + new string('#', RateConstant - RateMinSymbolsConstant) + "}%";

        public static string InputTotalStringFormat = "{0:#,0." + new string('0', TotalConstant) + "}";
        public static string InputTotalDisplayFormatString = "{0:#,0." + new string('0', TotalConstant) + "}";
        public static string InputTotalSymbolMask = "###,###,###,###,###,##0." + new string('0', TotalConstant);

        public static string TotalStringFormat = $"N{TotalConstant}";
        public static string TotalDisplayFormatString = "{0:#,0." + new string('#', TotalConstant) + "}";
        public static string TotalSymbolMask = "###,###,###,###,###,##0." + new string('#', TotalConstant);

        public static string TotalWithCurrencySymbolStringFormat = $"${{0:N{TotalConstant}}}";
        public static string TotalWithCurrencySymbolDisplayFormatString = "${0:#,0." + new string('0', TotalConstant) + "}";
        public static string TotalWithCurrencySymbolMask = "$###,###,###,###,###,##0." + new string('0', TotalConstant);

        public static string TotalWithoutCurrencySymbolStringFormat = $"{{0:N{TotalConstant}}}";
        public static string TotalWithoutCurrencySymbolDisplayFormatString = "{0:#,0." + new string('0', TotalConstant) + "}";
        public static string TotalWithoutCurrencySymbolMask = "###,###,###,###,###,##0." + new string('0', TotalConstant);

        public static string TotalWithCurrencySymbolStringFormatInBrackets = $"(${{0:N{TotalConstant}}})";

        public static string TotalWithPercentAndSignSymbolStringFormat = $"{{0:+#.{ new string('0' , TotalConstant)};-#.{new string('0', TotalConstant)};0.{new string('0', TotalConstant)}}}%";
        public static string TotalWithBracketsPercentAndSignSymbolStringFormat = "({0:+#,###,###,###,###,###,###;-#,###,###,###,###,###,###;0}%)";

        public static string TotalWithPercentSymbolStringFormat = $"{{0:N{TotalConstant}}}%";
        public static string TotalWithPercentSymbolDisplayFormatString = "{0:#." + new string('0', TotalConstant) + "}%";
        public static string TotalWithPercentSymbolMask = "###,###,###,###,###,##0." + new string('0', TotalConstant) + "%%";
        public static string FullTotalWithPercentSymbolMask = "###,###,###,###,###,##0." + new string('#', TotalConstant) + "%%";

        public static string CbmStringFormat = $"N{CbmConstant}";
        public static string CbmStringMask = "###,###,###,###,###,##0.#####";

        public static string QtyStringFormat = $"N{QtyConstant}";
        public static string QtyStringMask = "###,###,###,###,###,##0.#####";
        public static string PositiveQtyStringMask = "###,###,###,###,###,##0.#####;";

        public static string QtyPerCaseStringMask = "###,###,###,###,###,##0.#####";
        public static string LongQtyStringFormat = "{0:#,0." + new string('#', LongQtyConstant) + "}";
        public static string LongQtyStringMask = "###,###,###,###,###,##0.#####";
        public static string LongTotalWithPercentSymbolStringFormat = "{0:#." + new string('0', LongQtyConstant) + "}%";
        public static string LongTotalWithPercentSymbolStringMask = "###,###,###,###,###,##0." + new string('0', LongQtyConstant) + "%%";
        public static string LongTotalStringFormat = "$" + "{0:#,0." + new string('#', LongQtyConstant) + "}";
        public static string LongTotalStringMask = "$###,###,###,###,###,##0.#####";
        public static string IntegerStringMask = "###,###,###,###,###,##0";
        public static string IntegerWithoutComasStringMask = "#############################;";
        public static string QtyShortStringFormat = "{0:#,0." + new string('#', QtyConstant) + "}";
        public static string PiecesPerUnitStringFormat = "{0:#,0." + new string('0', PiecesPerUnitConstant) + "}";
        public static string QtyShortDisplayFormatString = "{0:#,0." + new string('#', QtyConstant) + "}";
        public static string QtyShortDisplaySymbolMask = "###,###,###,###,###,##0." + new string('#', QtyConstant);

        public static string QtyReportStringFormat = $"{{0:N{QtyConstant}}}";

        public static string QtyPerCaseStringFormat = $"N{QtyPerCaseConstant}";

        public static string WeightStringFormat = "{0:#,0." + new string('#', WeightConstant) + "}";
        public static string WeightDisplayFormatString = "{0:#,0." + new string('#', WeightConstant) + "}";
        public static string WeightSymbolMask = "###,###,###,###,###,##0." + new string('#', WeightConstant);

        public static string IntegerStringFormat = "{0:#,#.}";

        public static string TotalLabelStringFormat = $"Total: ${{0:N{TotalConstant}}}";

        public static string NegativeTotalWithCurrencySymbolStringFormat = $"$-{{0:N{TotalConstant}}}";
    }
}
