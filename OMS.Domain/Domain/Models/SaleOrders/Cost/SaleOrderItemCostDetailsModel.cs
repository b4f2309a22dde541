/*
 * Cost figures for one sale order line: estimated cost and expense, average, list, last, actual
 * and other-expense costs, the documents behind the actual cost, and a flag for whether actual
 * cost may be shown.
 */
namespace OMS.Domain.Models.SaleOrders.Cost
{
    using System.Collections.Generic;

    using OMS.Models.Shared.SaleOrder;

    public class SaleOrderItemCostDetailsModel
    {
        public decimal? EstimatedCost { get; set; }

        public decimal? EstimatedExpenseAmount { get; set; }

        public bool UseEstimatedCostOnPo { get; set; }

        public decimal AvgCost { get; set; }

        public decimal ListCost { get; set; }

        public decimal LastCost { get; set; }

        public decimal ActualCost { get; set; }

        public decimal OtherExpensesCost { get; set; }

        public IList<ActualCostDocumentModel> ActualCostDocuments { get; set; }

        public bool CanShowActualCost { get; set; }
    }
}
