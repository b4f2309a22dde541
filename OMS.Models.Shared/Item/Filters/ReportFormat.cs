namespace OMS.Models.Shared.Item.Filters;

/// <summary>
/// The form of the item list report. A detailed report holds the chosen rows only; a simple one
/// everything the filter finds.
/// </summary>
public enum ReportFormat
{
    Simple = 0,
    Detailed = 1,
}
