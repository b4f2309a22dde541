using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace OMS.ViewModels.AssemblyOrder.Edit;

/// <summary>
/// Builds the CSV of item barcodes for the rows of an assembly order: one line per row that has an
/// item (item name, print barcode, ordered quantity). Empty rows are skipped.
/// </summary>
public static class ScanBarCodeExportHelper
{
    public static async Task<Stream> ExportItemBarcodes(IEnumerable<AssemblyOrderItemViewModel> items)
    {
        var stream = new MemoryStream();
        await using (var writer = new StreamWriter(stream, new UTF8Encoding(false), 1024, leaveOpen: true))
        {
            await writer.WriteLineAsync("Item,Barcode,Qty");
            foreach (var row in (items ?? Enumerable.Empty<AssemblyOrderItemViewModel>()).Where(x => !x.IsEmptyItem && x.SelectedItem != null))
            {
                await writer.WriteLineAsync(string.Join(",",
                    Csv(row.SelectedItem.Name),
                    Csv(row.SelectedItem.GetBarcodeForPrint()),
                    (row.Ordered ?? 0M).ToString(CultureInfo.InvariantCulture)));
            }
        }

        stream.Position = 0;
        return stream;
    }

    private static string Csv(string value)
    {
        value ??= string.Empty;
        return value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0
            ? "\"" + value.Replace("\"", "\"\"") + "\""
            : value;
    }
}
