/*
 * Bundles short profit-and-loss item copies with a flag saying whether commission is to be
 * calculated for them.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Invoice.ProfitAndLoss;

public class LoadProfitAndLossItemSummaryByModelsModel
{
    public IList<InvoiceProfitAndLossItemShortModel> InvoiceItems { get; set; }
    public bool CalculateCommission { get; set; }
}
