/*
 * Holds only an optional warehouse id and derives from no filter base class.
 */
namespace OMS.Models.Shared.Filter.Transfer;

public class OpenTransferCounterFilter
{
    public long? WarehouseId { get; set; }
}
