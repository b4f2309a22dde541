/*
 * Contract that sums sale order lines into a profit and loss summary, with a markup switch.
 */
using OMS.Shared.Common.Managers.SaleOrder.Models;

namespace OMS.Shared.Common.Managers.SaleOrder.Interfaces;

public interface ISaleOrderProfitAndLossManager
{
    SaleOrderProfitAndLossSummary CalculateTotal(IList<ISaleOrderProfitAndLossItem> items, bool useMarkup);
}
