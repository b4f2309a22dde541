namespace OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;

/// <summary>
/// Shared input model for pricing-update confirmation dialogs.
/// Carries preview sections (what will change, what already
/// matches, what can't be updated) plus dialog title/labels.
/// </summary>
public class UpdatePricingConfirmationInput
{
    /// <summary>
    /// When true the dialog also has item record changes to show, carried in ItemRecordChanges.
    /// </summary>
    public bool UpdatesItemMaster { get; set; }

    public string Title { get; set; }

    public string Subtitle { get; set; }

    public int SelectedCount { get; set; }

    public string RuleText { get; set; }

    public string WillUpdateExplanation { get; set; }

    public string AlreadyMatchesExplanation { get; set; }

    public string CannotUpdateExplanation { get; set; }

    public string ItemRecordExplanation { get; set; }

    public string ConfirmButtonLabel { get; set; }

    /// <summary>
    /// Source columns active for this pricing-update operation, in display
    /// order.
    /// </summary>
    public IReadOnlyList<string> Fields { get; set; } = new List<string>();

    /// <summary>
    /// Column-header label for the source-price column; defaults to
    /// "Source Price A".
    /// </summary>
    public string SourceColumnHeader { get; set; } = "Source Price A";

    /// <summary>
    /// The preview lists default to empty, so any section the caller leaves unset binds as zero
    /// rows rather than null.
    /// </summary>
    public IReadOnlyList<PricingPreviewRowModel> WillUpdate { get; set; } = new List<PricingPreviewRowModel>();

    public IReadOnlyList<PricingPreviewRowModel> AlreadyMatches { get; set; } = new List<PricingPreviewRowModel>();

    public IReadOnlyList<PricingPreviewRowModel> CannotUpdate { get; set; } = new List<PricingPreviewRowModel>();

    /// <summary>
    /// Filled only for operations that also touch the item master; otherwise stays an empty list.
    /// </summary>
    public IReadOnlyList<ItemRecordChangeRowModel> ItemRecordChanges { get; set; } = new List<ItemRecordChangeRowModel>();
}

/// <summary>
/// One per-item field change shown in the
/// Update Item Master confirmation dialog.
/// ChangeText shows "Current value unavailable" when the
/// current value is unknown, and otherwise distinguishes
/// "will change" from "no change".
/// </summary>
public class ItemRecordChangeRowModel
{
    public long? ItemId { get; set; }
    public string ItemNumber { get; set; }
    public string Description { get; set; }
    public string Field { get; set; }
    /// <summary>
    /// Null when the current value is unknown, alongside IsCurrentValueUnknown.
    /// </summary>
    public decimal? CurrentValue { get; set; }
    public decimal? NewValue { get; set; }
    public bool IsChange { get; set; }
    public bool IsCurrentValueUnknown { get; set; }

    /// <summary>
    /// Unknown current value outranks IsChange: with both flags true the text is "Current value
    /// unavailable".
    /// </summary>
    public string ChangeText => IsCurrentValueUnknown ? "Current value unavailable" : (IsChange ? "Will change" : "No change");
}
