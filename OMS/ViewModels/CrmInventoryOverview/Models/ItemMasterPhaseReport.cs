using OMS.ViewModels.CrmInventoryOverview.Enums;

namespace OMS.ViewModels.CrmInventoryOverview.Models;

// What happened with one phase of a catalog save — cost, MSRP or price — so the user sees each separately.
public class ItemMasterPhaseReport
{
    public string Name { get; init; }

    public ItemMasterPhaseOutcome Outcome { get; init; }

    /// <summary>
    /// NotRequested and Written need no follow-up. Only Failed or Unknown drive a retry.
    /// </summary>
    public bool NeedsAttention => this.Outcome == ItemMasterPhaseOutcome.Failed || this.Outcome == ItemMasterPhaseOutcome.Unknown;

    /// <summary>
    /// Marks a phase the save never attempted, so it stays out of both the message and the retries.
    /// </summary>
    public static ItemMasterPhaseReport Skipped(string name) => new ItemMasterPhaseReport { Name = name, Outcome = ItemMasterPhaseOutcome.NotRequested };

    public static ItemMasterPhaseReport Of(string name, ItemMasterPhaseOutcome outcome) => new ItemMasterPhaseReport { Name = name, Outcome = outcome };
}
