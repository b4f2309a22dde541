using OMS.Shared.Common.Enums.AssemblyOrder;

namespace OMS.Core.Managers.ActionManagerInitializers.Interfaces;

/// <summary>
/// Assembly orders plug their own order and line status enums into the shared builder.
/// </summary>
public interface IAssemblyOrderActionManagerInitializer : IActionManagerInitializer<AssemblyOrderStatus, AssemblyOrderItemStatus>
{
}
