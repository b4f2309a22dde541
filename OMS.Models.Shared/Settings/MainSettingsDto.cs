/*
 * Holds two company-wide switches: cash register support and vendor-markup override.
 */
namespace OMS.Models.Shared.Settings
{
    public class MainSettingsDto
    {
        public bool SupportCashRegister { get; set; }
        public bool OverrideByVendorMarkup { get; set; }
    }
}
