/*
 * Print options shared by report requests: currency display, time zone offset and page
 * orientation.
 */
namespace OMS.Models.Shared.Reports;

public class ReportRequestBaseModel
{
    public bool PrintCurrency { get; set; }
    public int TimeZoneOffset { get; set; }
    public bool IsLandscapeReport { get; set; }
}
