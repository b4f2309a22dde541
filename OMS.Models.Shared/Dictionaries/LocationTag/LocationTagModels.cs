/*
 * Location tag data for entities: a relation row places a quantity of boxes under a tag, a
 * relations model groups rows for a sale order with stock per tag, and item receipt models split a
 * receipt into sale-order sections that each carry such relations. The save contract sends rows
 * for one entity and its type, each a tag item id, quantity and note, with an optional source
 * document number and type.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;

namespace OMS.Models.Shared.Dictionaries.LocationTag;

public class LocationTagRelationDto : BaseUidDto
{
    /// <summary>
    /// Left out of Newtonsoft JSON output and input.
    /// </summary>
    [JsonIgnore]
    public long EntityId { get; set; }
    public long DynamicDictionaryItemId { get; set; }
    public string LocationTagName { get; set; }
    public string LocationTagColor { get; set; }
    public decimal Qty { get; set; }
    public string Note { get; set; }
    public DateTime? UpdateDate { get; set; }
    public DateTime CreateDate { get; set; }

    /// <summary>
    /// Shows the tag name wherever the row is formatted as text.
    /// </summary>
    public override string ToString()
    {
        return this.LocationTagName;
    }
}

public class LocationTagRelationsModel
{
    public long? SaleOrderId { get; set; }
    public IList<LocationTagRelationDto> Rows { get; set; } = new List<LocationTagRelationDto>();
    public bool IsAmbiguous { get; set; }

    /// <summary>
    /// Set on the relations a save handed back, as the saved state.
    /// </summary>
    public bool IsProcessed { get; set; }

    /// <summary>
    /// When the order's tag relations were last changed.
    /// </summary>
    public DateTime? LastModified { get; set; }

    /// <summary>
    /// Boxes in stock under each tag of the order, by the tag's dictionary item id.
    /// </summary>
    public IDictionary<long, decimal> TagStocks { get; set; }

    /// <summary>
    /// Sums Qty over Rows, e.g. rows of 3 and 4.5 give 7.5; a null Rows gives zero instead of
    /// throwing.
    /// </summary>
    public decimal TotalBoxes =>
        this.Rows?.Sum(x => x.Qty) ?? decimal.Zero;
}

public class ItemReceiptLocationTagSectionModel
{
    public long SaleOrderId { get; set; }
    public string SaleOrderNumber { get; set; }
    public string CustomerName { get; set; }
    public decimal ReceivedQty { get; set; }
    public IList<long> ShipOrderIds { get; set; } = new List<long>();
    public IList<string> ShipOrderNumbers { get; set; } = new List<string>();
    /// <summary>
    /// Created empty so each section has a relations object even before rows are loaded.
    /// </summary>
    public LocationTagRelationsModel Relations { get; set; } = new();
}

public class ItemReceiptLocationTagsModel
{
    public IList<ItemReceiptLocationTagSectionModel> Sections { get; set; } = new List<ItemReceiptLocationTagSectionModel>();
}

public class SaveLocationTagRelationsContract
{
    public long EntityId { get; set; }
    public BusinessObjectType EntityType { get; set; }
    public string SourceDocumentNumber { get; set; }
    public BusinessObjectType? SourceDocumentType { get; set; }
    public IList<LocationTagRelationSaveContract> Rows { get; set; } = new List<LocationTagRelationSaveContract>();
}

public class LocationTagRelationSaveContract
{
    public long DynamicDictionaryItemId { get; set; }
    public decimal Qty { get; set; }
    public string Note { get; set; }
}
