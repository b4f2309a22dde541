using Newtonsoft.Json;
using OMS.Models.Shared.Base.ItemSelector;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.Item.Item.RelatedItem;

/// <summary>
/// Related item row for display; UnitOfMeasureId is excluded from JSON.
/// </summary>
public class ItemRelatedItemDisplayDto : RelatedItemBaseDto, IUnitOfMeasured, IStepValue
{
    public string Name { get; set; }
    public decimal ItemQty { get; set; }
    public decimal? ItemCost { get; set; }

    /// <summary>
    /// Gets or sets unit of measure id of the related item, do not mix with Related item unit of measure of ItemRelatedItem
    /// </summary>
    [JsonIgnore]
    public long? UnitOfMeasureId { get; set; }

    /// <inheritdoc />
    public UnitOfMeasureDto UnitOfMeasure { get; set; }

    /// <summary>
    /// Returns Name so list controls show the item name; null when Name is unset.
    /// </summary>
    public override string ToString()
    {
        return Name;
    }
}
