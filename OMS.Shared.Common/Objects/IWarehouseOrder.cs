/*
 * Order that can name the warehouse it belongs to, which may be null.
 */
namespace OMS.Shared.Common.Objects;

public interface IWarehouseOrder
{
    long? WarehouseId { get; set; }
}
