/*
 * One invoice-line row of a bill item's profit-and-loss breakdown, linking the bill item to an
 * invoice, its order and its customer. It carries the line's full quantity and net sales beside
 * the share sourced from this bill, the unattributed and credited parts, and the cost chain from
 * base cost through return reversal and landed cost to sold cost, profit and margin. The three
 * per-piece values are computed on each read, not stored.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Helpers;
using OMS.UnitOfMeasure.Models;
using System;

namespace OMS.Models.Shared.Bill.ProfitAndLoss
{
    public class BillProfitAndLossDetailDto : BaseDto
    {
        /// <summary>
        /// Each per-piece value passes its total and SourcedQty to
        /// BillProfitAndLossMathHelper.PerPiece, so it changes whenever either property is set; the
        /// export row uses NetQty instead.
        /// </summary>
        public decimal NetSalesPerPiece => BillProfitAndLossMathHelper.PerPiece(NetSales, SourcedQty);

        public decimal SoldCostPerPiece => BillProfitAndLossMathHelper.PerPiece(SoldCost, SourcedQty);

        public decimal ProfitLossPerPiece => BillProfitAndLossMathHelper.PerPiece(ProfitLoss, SourcedQty);

        public long BillItemId { get; set; }

        public long InvoiceId { get; set; }

        public long InvoiceItemId { get; set; }

        public string InvoiceNumber { get; set; }

        public DateTime? InvoiceDate { get; set; }

        public DateTime? OrderDate { get; set; }

        public string OrderNumber { get; set; }

        public long? CustomerId { get; set; }

        public string CustomerName { get; set; }

        public string CustomerPo { get; set; }

        public long? UnitOfMeasureId { get; set; }

        public decimal InvoiceLineQty { get; set; }

        public UnitOfMeasureDto UnitOfMeasure { get; set; }

        public bool HasMixedSource { get; set; }

        public bool HasUnattributedQuantity { get; set; }

        /// <summary>
        /// Gets or sets the quantity on this invoice line that has no resolvable Bill inventory source.
        /// </summary>
        public decimal UnattributedQty { get; set; }

        public decimal UnattributedNetSales { get; set; }

        public bool IsFullyUnattributed { get; set; }

        public bool HasResoldReturnSource { get; set; }

        /// <summary>
        /// Gets or sets the customer-credit quantity that was allocated to this Bill row.
        /// </summary>
        public decimal ReturnedQty { get; set; }

        public decimal CreditedNetSales { get; set; }

        public string CreditNumbers { get; set; }

        public decimal SourcedQty { get; set; }

        public decimal InvoiceLineNetSales { get; set; }

        public decimal NetSales { get; set; }

        public decimal BaseUnitCost { get; set; }

        /// <summary>
        /// GrossBaseSoldCost, ReturnCostReversal and BaseSoldCost are independent settable values;
        /// nothing here derives one from the others.
        /// </summary>
        public decimal GrossBaseSoldCost { get; set; }

        public decimal ReturnCostReversal { get; set; }

        public decimal BaseSoldCost { get; set; }

        public decimal AllocatedLandedCost { get; set; }

        public decimal SoldCost { get; set; }

        public decimal ProfitLoss { get; set; }

        public decimal MarginPercent { get; set; }
    }
}
