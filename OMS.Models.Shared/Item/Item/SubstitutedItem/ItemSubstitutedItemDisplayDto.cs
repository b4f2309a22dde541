using Newtonsoft.Json;
using OMS.Models.Shared.Base.ItemSelector;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Item;

namespace OMS.Models.Shared.Item.Item.SubstitutedItem;

/// <summary>
/// Substitute item row for display; UnitOfMeasureId is excluded from JSON, so clients only see
/// UnitOfMeasure.
/// </summary>
public class ItemSubstitutedItemDisplayDto : SubstitutedItemBaseDto, IUnitOfMeasured, IStepValue, IUomItemSubstitutedItem
{
    public string Name { get; set; }
    public decimal ItemQty { get; set; }
    /// <summary>
    /// Nullable so a missing cost stays distinct from a zero cost.
    /// </summary>
    public decimal? ItemCost { get; set; }

    /// <summary>
    /// Gets or sets unit of measure id of the substituted item, do not mix with Substituted item unit of measure of ItemRelatedItem
    /// </summary>

    [JsonIgnore]
    public long? UnitOfMeasureId { get; set; }

    /// <inheritdoc />
    public UnitOfMeasureDto UnitOfMeasure { get; set; }

    /// <summary>
    /// Set when the substitute may not be sold to the current customer.
    /// </summary>
    public bool RestrictedForCustomer { get; set; }
}
