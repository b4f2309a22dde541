/*
 * Stages of a cycle count rule preview in display order, with Name as the label and Description as
 * the explanation. Matched items split into known-location lines, less those already in an open
 * count, and unknown-location items, ending at the run output.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.ViewModels.Settings.InventoryCountAutomation;

public enum CycleCountPreviewStage : int
{
    [Name("Matched")]
    [Description("What this rule picks out, before anything is asked about where it is.")]
    Matched = 0,

    [Name("Known-location count lines")]
    [Description("The matched items that have a shelf to be counted at, as item-location lines.")]
    KnownLocationLines = 1,

    [Name("Already in progress")]
    [Description("Known-location lines a still-open count order already covers, so this run leaves them alone.")]
    AlreadyInProgress = 2,

    [Name("Unknown-location handling")]
    [Description("Matched items with no shelf to count at, and what this rule does with them.")]
    UnknownLocation = 3,

    [Name("This run will create")]
    [Description("What Generate Now, or the next scheduled run, would produce.")]
    Output = 4
}
