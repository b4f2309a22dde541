using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ClosedXML.Excel;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.DateRange;
using OMS.ViewModels.Core.ColumnPicker;

namespace OMS.ViewModels.Reports.NegativeInventoryReport
{
    /// <summary>
    /// Writes the negative inventory rows on screen to a workbook: on the template's first sheet
    /// when a template is given, on a new one otherwise.
    /// </summary>
    public class ExcelFileGenerator
    {
        /// <summary>
        /// The header lines name the period, the store and, when given, the customer and the item;
        /// below them one column per shown column, in display order, and one line per row.
        /// </summary>
        public Task GenerateReport(Stream template, string fileName, DateRange dateRange, WarehouseDto warehouse,
            string customerName, string itemName, IEnumerable<NegativeInventoryReportItemViewModel> items,
            IList<ColumnSelectorItemViewModel> columns)
        {
            return Task.Run(() =>
            {
                using var workbook = template != null ? new XLWorkbook(template) : new XLWorkbook();
                var sheet = workbook.Worksheets.FirstOrDefault() ?? workbook.Worksheets.Add("Negative Inventory");

                var row = 1;
                sheet.Cell(row++, 1).Value = "Negative Inventory Report";
                sheet.Cell(row++, 1).Value = $"Period: {dateRange?.StartDate:d} - {dateRange?.EndDate:d}";
                sheet.Cell(row++, 1).Value = $"Store: {warehouse?.Name ?? "All"}";
                if (!string.IsNullOrEmpty(customerName))
                    sheet.Cell(row++, 1).Value = $"Customer: {customerName}";
                if (!string.IsNullOrEmpty(itemName))
                    sheet.Cell(row++, 1).Value = $"Item: {itemName}";
                row++;

                for (var c = 0; c < columns.Count; c++)
                {
                    sheet.Cell(row, c + 1).Value = columns[c].DisplayName;
                    sheet.Cell(row, c + 1).Style.Font.Bold = true;
                }

                foreach (var item in items)
                {
                    row++;
                    for (var c = 0; c < columns.Count; c++)
                    {
                        SetValue(sheet.Cell(row, c + 1), columns[c].ColumnKey, item);
                    }
                }

                sheet.Columns().AdjustToContents();
                workbook.SaveAs(fileName);
            });
        }

        /// <summary>
        /// The row's value for a column of the report's column picker; unknown columns stay empty.
        /// </summary>
        private static void SetValue(IXLCell cell, string columnKey, NegativeInventoryReportItemViewModel item)
        {
            switch (columnKey)
            {
                case "Item Name":
                    cell.Value = item.ItemName;
                    break;
                case "Item Description":
                    cell.Value = item.ItemDescription;
                    break;
                case "Qty":
                    cell.Value = item.Qty;
                    break;
                case "Location":
                    cell.Value = item.InventoryLocation;
                    break;
                case "Qty to Reallocate":
                    cell.Value = item.QtyToReallocate;
                    break;
                case "Store":
                    cell.Value = item.WarehouseName;
                    break;
            }
        }
    }
}
