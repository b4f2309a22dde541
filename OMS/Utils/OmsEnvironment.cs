using System.Globalization;
using OMS.Utils.Settings;
using OMS.ViewModels.Core.Locators;

namespace OMS.Utils
{
    /// <summary>
    /// Facts about the running client that screens read directly: today's date, whether the
    /// interface is in English and how many receipt copies this print station prints.
    /// </summary>
    public static class OmsEnvironment
    {
        public static DateTime Today => DateTime.Today;

        public static bool IsEnglish => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "en";

        /// <summary>
        /// Receipt copies printed for the given transaction type, from this station's printer
        /// settings; zero when none is set.
        /// </summary>
        public static int GetReceiptCount(CashRegisterTransactionType type)
        {
            var settings = DependencyLocatorBase.Resolve<PrinterSettingManager>().Settings;

            return type switch
            {
                CashRegisterTransactionType.PayOut => settings?.PayOutReceiptCount ?? 0,
                _ => 0
            };
        }
    }
}
