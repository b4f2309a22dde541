using OMS.Shared.Common.Enums.Item;

namespace OMS.Models.Shared.Item.Item;

/// <summary>
/// Result of item validation before save; the conflict fields below only carry meaning when a
/// safety stock conflict is reported.
/// </summary>
public class ValidateItemBeforeSaveResult
{
    public long? Id { get; set; }
    public bool AllowSave { get; set; }
    public bool RequiredUnitOfMeasure { get; set; }
    public bool ECommerceSafetyStockPolicyConflict { get; set; }
    public bool ECommerceSafetyStockManagedChildOverride { get; set; }
    public string ECommerceSafetyStockConflictItemName { get; set; }
    /// <summary>
    /// Number of child items the chosen children action would touch.
    /// </summary>
    public int ECommerceSafetyStockAffectedChildCount { get; set; }
    public ECommerceSafetyStockChildrenAction ECommerceSafetyStockChildrenAction { get; set; }

    /// <summary>
    /// Whether the client tells the user what happened to the child items.
    /// </summary>
    public ECommerceSafetyStockAction ECommerceSafetyStockAction { get; set; }

    /// <summary>
    /// The item was allowed and stored (the server returned its id).
    /// </summary>
    public bool IsSuccess => AllowSave && Id.HasValue;
}
