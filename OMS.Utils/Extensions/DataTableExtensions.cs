using System.Data;
using System.Threading.Tasks;
using ClosedXML.Excel;

namespace OMS.Utils.Extensions;

public static class DataTableExtensions
{
    /// <summary>
    /// Writes the table to an Excel workbook at fileName, one sheet named after the table, with the
    /// columns sized to their contents.
    /// </summary>
    public static Task WriteToExcel(this DataTable dataTable, string fileName)
    {
        return Task.Run(() =>
        {
            using var workbook = new XLWorkbook();
            var worksheet = workbook.Worksheets.Add(dataTable, string.IsNullOrEmpty(dataTable.TableName) ? "Sheet1" : dataTable.TableName);
            worksheet.Columns().AdjustToContents();
            workbook.SaveAs(fileName);
        });
    }
}
