/*
 * Adds the order item grouping mode to the subtotal contract.
 */
using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.Core.Base.Interfaces
{
    public interface ICalculateSubtotal : ICalculateSubtotalBase
    {
        OrderItemGroupMode OrderItemGroupMode { get; set; }
    }
}
