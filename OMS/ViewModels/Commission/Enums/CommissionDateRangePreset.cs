using OMS.Shared.Common.Attributes;

namespace OMS.ViewModels.Commission.Enums
{
    /// <summary>
    /// Preset date ranges for Commission Item Sales Report.
    /// Used by the date range filter on the Customers tab of the report.
    /// </summary>
    public enum CommissionDateRangePreset
    {
        /// <summary>
        /// Custom means the user sets the dates; the other presets set them from the current date.
        /// </summary>
        [Name("Custom")] Custom = 0,
        [Name("Today")] Today = 1,
        [Name("This Week")] ThisWeek = 2,
        [Name("This Month")] ThisMonth = 3,
        [Name("Six Months")] SixMonths = 4,
        [Name("This Year")] ThisYear = 5,
        [Name("Fiscal Year")] FiscalYear = 6
    }
}
