/*
 * Picks the customer-name mode from company settings. Reports and orders read different flags and
 * check them in different orders. When no flag is set, both fall back to CustomerName.
 */
using OMS.Models.Shared.Reports.Enums;
using OMS.Models.Shared.Settings;

namespace OMS.Models.Shared.Reports.Extensions;

public static class ReportExtensions
{
    /// <summary>
    /// ShowCustomerDisplayNameOnReports is checked first and yields CompanyName;
    /// ShowCustomerWithParentsOnReports yields DisplayName. If both are true, the result is
    /// CompanyName. A null settings throws NullReferenceException.
    /// </summary>
    public static CustomerNameType GetCustomerNameTypeForReports(this CompanySettingsDto settings)
    {
        if (settings.ShowCustomerDisplayNameOnReports)
        {
            return CustomerNameType.CompanyName;
        }
       
        if (settings.ShowCustomerWithParentsOnReports)
        {
            return CustomerNameType.DisplayName;
        }

        return CustomerNameType.CustomerName;
    }

    /// <summary>
    /// The flag that shows the parent with the customer name is checked first and yields
    /// DisplayName, so it wins when both flags are set. ShowCustomerDisplayNameOnOrders yields
    /// CompanyName.
    /// </summary>
    public static CustomerNameType GetCustomerNameTypeForOrders(this CompanySettingsDto settings)
    {
        if (settings.ShowParentCustomerWithCustomerNameOnLists)
        {
            return CustomerNameType.DisplayName;
        }

        if (settings.ShowCustomerDisplayNameOnOrders)
        {
            return CustomerNameType.CompanyName;
        }

        return CustomerNameType.CustomerName;
    }
}
