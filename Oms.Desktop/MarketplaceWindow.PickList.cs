/*
 * Writes a picking list as CSV, grouping order lines by courier and SKU. The file also holds
 * shared JSON options, the file extensions accepted for each drop target, and a record that ties a
 * preview row to its visual parts.
 */
using Microsoft.Win32;
using Microsoft.Web.WebView2.Core;
using Oms.Application;
using Oms.Domain;
using System.Buffers;
using System.IO.Compression;
using System.Net.Http;
using System.Buffers.Binary;
using System.Runtime;
using System.Security.Cryptography;
using System.Text.Json;
using System.Threading.Channels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;

namespace Oms.Desktop;

/// <summary>Native bulk print-and-pack workspace.</summary>
public partial class MarketplaceWindow : Window
{
    /// <summary>
    /// Fields are serialized as well as properties.
    /// </summary>
    private static readonly JsonSerializerOptions LabelIndexOptions = new() { IncludeFields = true };
    /// <summary>
    /// Keys match case-insensitively, so "labels" finds ".pdf".
    /// </summary>
    private static readonly Dictionary<string, string[]> DropFileExtensions = new(StringComparer.OrdinalIgnoreCase)
    {
        ["Labels"] = [".pdf"],
        ["Orders"] = [".csv", ".tsv", ".txt", ".xlsx"],
    };

    private void CreatePickList()
    {
        RequireAccount();
        var path = ExportPath("Export picking list to a NEW file", "csv");
        if (path is null) return;                                 // cancelled — nothing written, nothing changed
        var selected = SelectedOrderLines();
        // The selection wins, and only an empty selection falls back to the visible lines.
        var lines = selected.Length > 0 ? selected : VisibleOrderLines();
        // A null courier becomes "", so those lines form one group and sort ahead of named
        // couriers.
        var groups = lines
            .GroupBy(l => (l.Courier ?? "", l.Sku))
            .OrderBy(g => g.Key.Item1)
            .ThenBy(g => g.Key.Item2);
        // For example, two lines with SKU A and order 7, quantities 2 and 3, give a total of 5 and
        // list "7" once.
        WriteCsv(path, new[] { new[] { "Courier", "SKU", "Total quantity", "Order IDs" } }
            .Concat(groups.Select(g => new[] { g.Key.Item1, g.Key.Item2, g.Sum(l => l.Quantity).ToString(),
                string.Join(", ", g.Select(l => l.OrderId).Distinct(StringComparer.OrdinalIgnoreCase)) })));
        // The count is of order lines, not of CSV rows.
        Say($"Picking list exported for {lines.Length} lines: {path}");
    }

    private sealed record PreviewSurfaceItem(PageRow Row, Grid Surface, Image Image, Rectangle CropRectangle, Rectangle[] CropMask, Border Card);
}
