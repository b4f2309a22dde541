using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ClosedXML.Excel;
using OMS.Resources;
using OMS.Utils.Helpers;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Reports.SalesByCategorySummaryReport;

namespace OMS.ViewModels.Reports;

/// <summary>
/// Reports a screen exports from the rows it shows.
/// </summary>
public enum ReportType
{
    SalesByCategorySummaryReport = 0,
}

/// <summary>
/// A column of an exported sheet: its key in the screen's column picker and its header.
/// </summary>
public class FileColumn
{
    public string Key { get; set; }
    public string Header { get; set; }

    public static FileColumn Init(ColumnSelectorItemViewModel column) => new FileColumn { Key = column.ColumnKey, Header = column.DisplayName };
}

/// <summary>
/// The lines above an exported sheet's table.
/// </summary>
public class ExportHeaderModel
{
    public string Title { get; set; }
    public string CompanyName { get; set; }
    public DateTime? DateFrom { get; set; }
    public DateTime? DateTo { get; set; }
}

/// <summary>
/// Writes the rows a report shows to a workbook: the header lines, then one column per column
/// given, in that order, and one line per row.
/// </summary>
public class ExcelExportService
{
    public Task Export(Stream output, ReportType reportType, IEnumerable<SalesByCategorySummaryReportItemViewModel> items,
        IList<FileColumn> columns, ExportHeaderModel header)
    {
        return Task.Run(() =>
        {
            using var workbook = new XLWorkbook();
            var sheet = workbook.Worksheets.Add(reportType.ToString());

            var row = 1;
            sheet.Cell(row++, 1).Value = header?.Title;
            if (!string.IsNullOrEmpty(header?.CompanyName))
                sheet.Cell(row++, 1).Value = header.CompanyName;
            sheet.Cell(row++, 1).Value = $"{header?.DateFrom:d} - {header?.DateTo:d}";
            row++;

            for (var c = 0; c < columns.Count; c++)
            {
                sheet.Cell(row, c + 1).Value = columns[c].Header;
                sheet.Cell(row, c + 1).Style.Font.Bold = true;
            }

            foreach (var item in items)
            {
                row++;
                for (var c = 0; c < columns.Count; c++)
                {
                    sheet.Cell(row, c + 1).Value = GetValue(columns[c].Key, item);
                }
            }

            sheet.Columns().AdjustToContents();
            workbook.SaveAs(output);
        });
    }

    /// <summary>
    /// The row's value for a column of the sales by category summary's column picker; unknown
    /// columns stay empty.
    /// </summary>
    private static XLCellValue GetValue(string key, SalesByCategorySummaryReportItemViewModel item) => key switch
    {
        "Category" => item.Name,
        "Qty Sold" => item.QtySold,
        "Sales" => item.TotalSales,
        "Shipping Charge" => item.ShippingCharge,
        "Qty Returned" => item.QtyReturned,
        "Credits" => item.TotalCredits,
        "Discount" => item.DiscountTotal,
        "Total Sales" => item.TotalAmount,
        "Percent" => item.TotalPercent,
        "COGS" => item.COGS,
        "Landed Cost" => item.LandedCost,
        "Channel Commission" => item.Commission,
        "Channel Fee" => item.ChannelShippingCost,
        "Freight Charge" => item.FreightCharge,
        "Other Cost" => item.OtherCost,
        "Net Total" => item.GrossMargin,
        "Net %" => item.GrossMarginPercent,
        _ => Blank.Value
    };
}

/// <summary>
/// Localized texts by resource key.
/// </summary>
public static class LocalizationResourceHelper
{
    /// <summary>
    /// The text of the key in the program's dictionary; the key itself when the dictionary has no
    /// such text.
    /// </summary>
    public static string GetLocalizedValue(string key) => OMS.Resources.Dictionary.ResourceManager.GetString(key) ?? key;
}

/// <summary>
/// Resource keys of the sales by category summary report.
/// </summary>
public static class SalesByCategorySummaryReportResData
{
    public const string SalesByCategorySummaryReportExportExcelTitle = nameof(SalesByCategorySummaryReportExportExcelTitle);
}

public static class MessageTypeDialogExtensions
{
    /// <summary>
    /// Shows the short message of the kind: the export or action completed, or a warning or error.
    /// </summary>
    public static void ShowMessage(this DialogHelper dialogHelper, OMS.ViewModels.Core.Enum.MessageType type)
    {
        switch (type)
        {
            case OMS.ViewModels.Core.Enum.MessageType.Success:
                dialogHelper.ShowDialogExport();
                break;
            case OMS.ViewModels.Core.Enum.MessageType.Warning:
                dialogHelper.ShowWarning("The action completed with warnings.");
                break;
            default:
                dialogHelper.Error("The action failed.");
                break;
        }
    }
}
