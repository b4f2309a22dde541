/*
 * Holds a reply as plain properties: an ok flag, a code, error text, base64 image text, lists,
 * per-key counts and optional counters, plus an exception that carries a string code with its
 * message.
 */
using System.Text.Json;
using Microsoft.Web.WebView2.Core;

namespace Oms.Desktop;

internal sealed class FlipkartReply
{
    public bool Ok { get; set; }
    /// <summary>
    /// Strings and collections start empty instead of null, so a new reply can be read without null
    /// checks.
    /// </summary>
    public string Code { get; set; } = "";
    public string Error { get; set; } = "";
    public string ImageBase64 { get; set; } = "";
    public List<string> VisibleKeys { get; set; } = new();
    public List<string> Alerts { get; set; } = new();
    public List<FlipkartRow> Rows { get; set; } = new();
    public Dictionary<string, int> Remaining { get; set; } = new();
    /// <summary>
    /// Nullable counts stay null when unset, unlike the plain ints below, which default to 0.
    /// </summary>
    public int? ToAccept { get; set; }
    public int? ToPack { get; set; }
    public int? PendingLabel { get; set; }
    public int? PendingRtd { get; set; }
    public int? AcceptButton { get; set; }
    public int? PrintButton { get; set; }
    public int? RtdButton { get; set; }
    public int? ButtonCount { get; set; }
    public int? Count { get; set; }
    public int VisibleRows { get; set; }
    public bool UnderProcessing { get; set; }
    public int SelectedOrders { get; set; }
    public int Selected { get; set; }
    public int Mixed { get; set; }
    public bool Moved { get; set; }
}

internal sealed class FlipkartPortalException : InvalidOperationException
{
    /// <summary>
    /// The code is set once here and is get-only, so callers can branch on it.
    /// </summary>
    public FlipkartPortalException(string code, string message) : base(message) { Code = code; }
    internal string Code { get; }
}
