/*
 * Profit and loss host: actual-cost visibility and the document's business object type.
 */
using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.Orders.Interfaces;

public interface IProfitAndLossViewModel
{
    #region Properties

    bool CanShowActualCost { get; }

    BusinessObjectType BusinessObjectType { get; }

    #endregion
}
