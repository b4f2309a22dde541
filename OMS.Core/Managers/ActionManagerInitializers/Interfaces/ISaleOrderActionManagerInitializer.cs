using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Core.Managers.ActionManagerInitializers.Interfaces;

/// <summary>
/// Sale orders plug their own order and line status enums into the shared builder.
/// </summary>
public interface ISaleOrderActionManagerInitializer : IActionManagerInitializer<SaleOrderStatus, SaleOrderItemStatus>
{
}
