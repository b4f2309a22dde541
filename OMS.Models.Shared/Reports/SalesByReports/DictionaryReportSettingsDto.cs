/*
 * Four flags choosing whether to hide brands, categories, item classes and departments in the
 * report.
 */
namespace OMS.Models.Shared.Reports.SalesByReports;

public class DictionaryReportSettingsDto
{
    public bool HideBrands { get; set; }
    public bool HideCategories { get; set; }
    public bool HideItemClasses { get; set; }
    public bool HideDepartments { get; set; }
}
