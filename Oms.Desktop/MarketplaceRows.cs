/*
 * Wraps label pages and order lines as row objects with display text and editable fields. PageRow
 * exposes a label page's file and page number, keeps order id, SKU and courier as editable
 * strings, and folds them back into a copy of the source through Value. OrderRow reads straight
 * from its order line and optional suborder state. In both, the print record is chosen by
 * precedence: print submissions first, then PDF export, then none.
 */
using System.Windows.Media.Imaging;
using Oms.Domain;

namespace Oms.Desktop;

public sealed class PageRow
{
    public required LabelPage Source { get; init; }
    public string FileName => Source.FileName;
    public int Page => Source.Page;
    public string CourierDisplay
    {
        // Blank or whitespace courier shows as "Unknown", and writing "Unknown" back stores an
        // empty string, so the placeholder never becomes a stored courier.
        get => string.IsNullOrWhiteSpace(Courier) ? "Unknown" : Courier;
        set => Courier = value == "Unknown" ? "" : value;
    }
    public BitmapImage? ProductImage { get; init; }
    public bool HasProductImage => ProductImage is not null;
    public LabelOutputState? Output { get; set; }
    /// <summary>
    /// A null Output makes the comparison false and falls through; for example, 2 submissions plus
    /// an export shows "Print submitted ×2".
    /// </summary>
    public string PrintRecord => Output?.PrintSubmissions > 0
        ? $"Print submitted ×{Output!.PrintSubmissions}"
        : Output?.PdfExportedAt is not null ? "PDF exported" : "No OMS print record";
    public string PageDetails =>
        FileName + "\n" + PrintRecord + (Output?.PrintSubmittedAt is { } submitted ? "\n" + submitted.ToLocalTime().ToString("g") : "");
    /// <summary>
    /// Builds a copy of Source carrying the edited fields; any null assigned through the setters is
    /// stored as an empty string.
    /// </summary>
    public LabelPage Value => Source with { OrderId = OrderId ?? "", Sku = Sku ?? "", Courier = Courier ?? "" };
    public bool Include { get; set; } = true;
    public string OrderId { get; set; } = "";
    public string Sku { get; set; } = "";
    public string Courier { get; set; } = "";
    public string ProductImagePath { get; init; } = "";
}

public sealed class OrderRow
{
    public required OrderLine Source { get; init; }
    public required string PrimaryId { get; init; }
    public string OrderId => Source.OrderId;
    public string LineId => Source.LineId;
    public string Sku => Source.Sku;
    public int Quantity => Source.Quantity;
    public string Courier => string.IsNullOrWhiteSpace(Source.Courier) ? "Unknown" : Source.Courier;
    public string RemoteStatus => Source.RemoteStatus;
    public string LocalStatus => Source.LocalStatus;
    public BitmapImage? ProductImage { get; init; }
    public SuborderState? State { get; init; }
    public string Size => State?.Size ?? "";
    public string Sla => State?.DispatchText ?? "";
    public string PrintRecord => State?.PrintSubmissions > 0
        ? $"Print submitted ×{State!.PrintSubmissions}"
        : State?.PdfExportedAt is not null ? "PDF exported" : "No OMS print record";
    /// <summary>
    /// Acceptance in OMS outranks an observed Ready state; neither gives an empty string.
    /// </summary>
    public string Acceptance => State?.AcceptedAt is not null
        ? "Accepted in OMS"
        : State?.ReadyObservedAt is not null ? "Existing Ready" : "";
    public string ProductImagePath { get; init; } = "";
}
