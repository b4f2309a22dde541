/*
 * Flat export row for one bill item's profit-and-loss line, with item name and description inlined
 * and no unit-of-measure object. Quantities, sales and costs appear side by side as gross,
 * returned or credited, and net figures, together with unattributed parts and source flags.
 */
using OMS.Shared.Common.Helpers;
using System;

namespace OMS.Models.Shared.Bill.ProfitAndLoss
{
    public class BillProfitAndLossExportRowDto
    {
        /// <summary>
        /// Per-piece values pass NetQty, not GrossSourcedQty, to
        /// BillProfitAndLossMathHelper.PerPiece and are recomputed on every read.
        /// </summary>
        public decimal NetSalesPerPiece => BillProfitAndLossMathHelper.PerPiece(NetSales, NetQty);

        public decimal SoldCostPerPiece => BillProfitAndLossMathHelper.PerPiece(SoldCost, NetQty);

        public decimal ProfitLossPerPiece => BillProfitAndLossMathHelper.PerPiece(ProfitLoss, NetQty);

        public long BillItemId { get; set; }

        public string ItemName { get; set; }

        public string ItemDescription { get; set; }

        public string InvoiceNumber { get; set; }

        public DateTime? InvoiceDate { get; set; }

        public string OrderNumber { get; set; }

        public DateTime? OrderDate { get; set; }

        public string CustomerName { get; set; }

        public string CustomerPo { get; set; }

        public string CreditNumbers { get; set; }

        public decimal GrossSourcedQty { get; set; }

        public decimal ReturnedQty { get; set; }

        public decimal NetQty { get; set; }

        public decimal UnattributedQty { get; set; }

        public decimal GrossNetSales { get; set; }

        public decimal CreditedNetSales { get; set; }

        public decimal NetSales { get; set; }

        public decimal UnattributedNetSales { get; set; }

        public decimal GrossBaseSoldCost { get; set; }

        public decimal ReturnCostReversal { get; set; }

        /// <summary>
        /// NetBaseSoldCost is set directly; this class does not derive it from GrossBaseSoldCost
        /// and ReturnCostReversal.
        /// </summary>
        public decimal NetBaseSoldCost { get; set; }

        public decimal AllocatedLandedCost { get; set; }

        public decimal SoldCost { get; set; }

        public decimal ProfitLoss { get; set; }

        public decimal MarginPercent { get; set; }

        public bool HasMixedSource { get; set; }

        public bool HasResoldReturnSource { get; set; }

        public bool HasUnattributedQuantity { get; set; }

        public bool IsUnsoldBillItem { get; set; }
    }
}
