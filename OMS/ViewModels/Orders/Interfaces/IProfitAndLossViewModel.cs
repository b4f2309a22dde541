/*
 * Tells a profit and loss view whether actual cost may be shown, and for which business object
 * type.
 */
using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.Orders.Interfaces
{
    public interface IProfitAndLossViewModel
    {
        bool CanShowActualCost { get; }
        BusinessObjectType BusinessObjectType { get; }
    }
}
