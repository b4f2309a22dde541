/*
 * Holds three enums for the cycle count automation preview. CycleCountPreviewStage lists the
 * preview steps 0 to 4 in the order they narrow a rule's matches: all matches, known-location
 * lines, lines an open count already covers, unknown-location items, and the run's output.
 * CycleCountPreviewUnit says what each figure counts. UnsavedChangesChoice holds the three answers
 * to a prompt about unsaved changes.
 */
using OMS.Shared.Common.Attributes;

using System.ComponentModel;

namespace OMS.ViewModels.Settings.InventoryCountAutomation;

public enum CycleCountPreviewStage
{
    [Name("Matched")]
    [Description("What this rule picks out, before anything is asked about where it is.")]
    Matched = 0,

    [Name("Known-location count lines")]
    [Description("The matched items that have a shelf to be counted at, as item-location lines.")]
    KnownLocationLines = 1,

    /// <summary>
    /// These lines are left out of the run.
    /// </summary>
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

public enum CycleCountPreviewUnit
{
    /// <summary>
    /// Empty name and description, so a figure with no unit shows no label.
    /// </summary>
    [Name("")]
    [Description("")]
    None = 0,

    [Name("items")]
    [Description("Distinct items, however many shelves each one sits on.")]
    Items = 1,

    /// <summary>
    /// An item on three shelves is one under Items but three count lines here.
    /// </summary>
    [Name("count lines")]
    [Description("Item-location lines - one line per item per shelf, which is what a counter walks.")]
    CountLines = 2,

    [Name("sheets")]
    [Description("Count orders the run would create.")]
    Sheets = 3
}

public enum UnsavedChangesChoice
{
    Save,
    Discard,
    Cancel
}
