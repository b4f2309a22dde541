/*
 * Lookup of vendors by item ids, with optional unit and preferred flag.
 */
namespace OMS.Models.Shared.VendorItem;

public class GetLinkedVendorsByItemIdModel
{
    public long[] Ids { get; set; }
    public long? UnitOfMeasureId { get; set; }
    public bool IsPreferred { get; set; }
}
