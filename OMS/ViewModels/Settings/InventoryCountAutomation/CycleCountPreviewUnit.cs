/*
 * Units a preview figure is counted in; None has empty text. One item on three shelves counts as
 * one item but as three count lines.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.ViewModels.Settings.InventoryCountAutomation;

public enum CycleCountPreviewUnit
{
    [Name("")]
    [Description("")]
    None,

    [Name("items")]
    [Description("Distinct items, however many shelves each one sits on.")]
    Items,

    [Name("count lines")]
    [Description("Item-location lines - one line per item per shelf, which is what a counter walks.")]
    CountLines,

    [Name("sheets")]
    [Description("Count orders the run would create.")]
    Sheets
}
