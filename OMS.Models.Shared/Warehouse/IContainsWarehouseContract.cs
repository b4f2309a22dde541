/*
 * Id-only warehouse contract, without the Warehouse name object that IContainsWarehouse adds.
 */
namespace OMS.Models.Shared.Warehouse;

public interface IContainsWarehouseContract
{
    public long? WarehouseId { get; set; }
}
