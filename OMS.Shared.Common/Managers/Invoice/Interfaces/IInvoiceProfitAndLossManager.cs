/*
 * Contract that sums invoice lines into a profit and loss summary, with a markup switch;
 * commission calculation is off unless asked for.
 */
using OMS.Shared.Common.Managers.Invoice.Models;

namespace OMS.Shared.Common.Managers.Invoice.Interfaces;

public interface IInvoiceProfitAndLossManager
{
    InvoiceProfitAndLossSummary CalculateTotal(IList<IInvoiceProfitAndLossItem> items, bool useMarkup,
        bool calculateCommission = false);
}
