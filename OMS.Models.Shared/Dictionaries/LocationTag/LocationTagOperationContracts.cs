/*
 * Request shapes for location tag operations: moving a quantity from one relation to another
 * relation or tag, reducing relation quantities for a pick order, and loading relations, history
 * or item receipt tags.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Dictionaries.LocationTag;

public class MoveLocationTagQtyContract
{
    public Guid FromRelationId { get; set; }
    /// <summary>
    /// The target may be an existing relation or a tag item id; both are nullable.
    /// </summary>
    public Guid? ToRelationId { get; set; }
    public long? ToDynamicDictionaryItemId { get; set; }
    public decimal Qty { get; set; }
    public string Note { get; set; }
    public string SourceDocumentNumber { get; set; }
    public BusinessObjectType? SourceDocumentType { get; set; }
}

public class ReduceLocationTagQtyContract
{
    public long PickOrderId { get; set; }
    public IList<ReduceLocationTagQtyRowContract> Rows { get; set; } = new List<ReduceLocationTagQtyRowContract>();
}

public class ReduceLocationTagQtyRowContract
{
    public Guid RelationId { get; set; }
    public decimal Qty { get; set; }
}

public class LoadLocationTagRelationsContract
{
    public long EntityId { get; set; }
    public BusinessObjectType EntityType { get; set; }
}

public class LoadLocationTagHistoryContract
{
    public long EntityId { get; set; }
    public BusinessObjectType EntityType { get; set; }
}

public class LoadItemReceiptLocationTagsContract
{
    public long ItemReceiptId { get; set; }
}
