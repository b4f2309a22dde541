/*
 * Holds the settings every report shares: the typed list filter, the export type, visible and
 * hidden column names, an image switch, and the time zone, which is stored as a string.
 */
namespace OMS.Models.Shared.Item.Filters;

public class ReportFilterBase<T>
{
    public T ObjectFilter { get; set; }

    public ReportExportType ReportType { get; set; }

    public IList<string> VisibleColumns { get; set; }

    public IList<string> HiddenColumns { get; set; }

    public bool ShowItemImage { get; set; }
    public string TimeZoneInfo { get; set; }
}
