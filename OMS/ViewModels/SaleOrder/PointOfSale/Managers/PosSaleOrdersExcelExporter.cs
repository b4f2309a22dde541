/*
 * Exports sale order rows to an .xlsx file. ExportAsync drops null rows and stops with false when
 * none are left. It then asks for a path, copies the workbook stream from Build into the file and
 * opens the folder. Build writes one sheet into a MemoryStream: fixed column widths, a bold header
 * row, then one row per order. It rewinds the stream and hands it to the caller, who must dispose
 * it.
 */
using DevExpress.Export.Xl;
using Microsoft.Win32;
using OMS.Domain.Models.SaleOrders;
using OMS.Shared.Common.Extensions;
using OMS.Utils.Helpers;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Managers;

/// <summary>
/// Writes the sale orders loaded in a point-of-sale order list to an Excel file the user picks.
/// Only the rows already loaded in the list are exported.
/// </summary>
public static class PosSaleOrdersExcelExporter
{
    /// <summary>
    /// Asks for a file name and writes the rows. Returns false when there is nothing to export or
    /// the user cancels the file dialog.
    /// </summary>
    public static async Task<bool> ExportAsync(IEnumerable<SaleOrderListItemModel> orders, string sheetName, DialogHelper dialogHelper)
    {
        List<SaleOrderListItemModel> rows = orders?.Where(x => x != null).ToList() ?? new List<SaleOrderListItemModel>();
        if (rows.Count == 0)
        {
            return false;
        }

        // The suggested name is the sheet name plus the current time. "hh" is a 12-hour clock with
        // no AM/PM marker.
        var saveFileDialog = new SaveFileDialog
        {
            FileName = $"{sheetName}_{DateTime.Now:yyyy-MM-dd-hh_mm}.xlsx",
            Filter = "XLSX|*.xlsx",
            DefaultExt = ".xlsx"
        };

        // ShowDialog returns a nullable bool, so both false and null count as a cancel.
        if (saveFileDialog.ShowDialog() != true)
        {
            return false;
        }

        // File.Create overwrites a file that already exists. Both streams are disposed once the
        // copy finishes.
        await using (Stream report = Build(rows, sheetName))
        await using (FileStream fileStream = File.Create(saveFileDialog.FileName))
        {
            await report.CopyToAsync(fileStream);
        }

        // With no dialogHelper the folder is not opened, but the export still returns true.
        dialogHelper?.OpenFolder(saveFileDialog.FileName, true);
        return true;
    }

    public static Stream Build(IList<SaleOrderListItemModel> rows, string sheetName)
    {
        var stream = new MemoryStream();
        using (IXlDocument document = XlExport.CreateExporter(XlDocumentFormat.Xlsx).CreateDocument(stream))
        {
            // Numbers in the workbook are formatted with the user's current culture.
            document.Options.Culture = CultureInfo.CurrentCulture;
            using (IXlSheet sheet = document.CreateSheet())
            {
                sheet.Name = sheetName;
                var headers = new List<string> { "Order Number", "Customer", "Customer Phone", "Customer PO", "Total", "Open Balance", "Created On", "Finished On", "Status", "Note" };
                // The widths pair with the headers by position, ten of each. For example, Customer
                // gets 200 pixels.
                var columnWidths = new List<int> { 110, 200, 120, 110, 90, 90, 120, 120, 110, 250 };

                // The columns are created before any row is written.
                foreach (int width in columnWidths)
                {
                    using (IXlColumn column = sheet.CreateColumn())
                    {
                        column.WidthInPixels = width;
                    }
                }

                using (IXlRow headerRow = sheet.CreateRow())
                {
                    headerRow.ApplyFormatting(new XlFont { Bold = true });
                    foreach (string header in headers)
                    {
                        using (IXlCell cell = headerRow.CreateCell())
                        {
                            cell.Value = header;
                        }
                    }
                }

                foreach (SaleOrderListItemModel order in rows)
                {
                    using (IXlRow row = sheet.CreateRow())
                    {
                        // The values must stay in the same order as the headers. The customer
                        // display name falls back to the customer name. Dates are written as text
                        // in the short "g" format, and Finished On is blank while DateOfProcessing
                        // is null. Status shows the enum's description. The null second argument
                        // applies no cell formatting.
                        row.BulkCells(new object[]
                        {
                            order.OrderNumber,
                            order.CustomerDisplayName ?? order.CustomerName,
                            order.CustomerPhone,
                            order.CustomerPONumber,
                            order.Amount,
                            order.OpenBalance,
                            order.CreateDate.ToString("g"),
                            order.DateOfProcessing?.ToString("g"),
                            EnumExtensions.GetEnumDescription(order.Status),
                            order.OrderNote
                        }, null);
                    }
                }
            }
        }

        // Without rewinding, the caller's CopyToAsync would start at the end of the stream and
        // write an empty file.
        stream.Seek(0, SeekOrigin.Begin);
        return stream;
    }
}
