/*
 * Mutable row for a marketplace listing: SKU, FSN, order count and IDs, a checked flag, display
 * text and image URL, each defaulting to empty.
 */
using System.Text.Json;
using System.Windows;
using Microsoft.Web.WebView2.Core;
using Oms.Domain;

namespace Oms.Desktop;

internal sealed class FlipkartRow
{
    public string Key { get; set; } = "";
    public string Sku { get; set; } = "";
    public string Fsn { get; set; } = "";
    public int Orders { get; set; }
    public bool Checked { get; set; }
    public System.Collections.Generic.List<string> OrderIds { get; set; } = new();
    public string Text { get; set; } = "";
    public string ImageUrl { get; set; } = "";
}
