/*
 * Bill-wide profit-and-loss totals for one BillId, mirroring the per-item summary's cost, sales,
 * margin and quantity figures and flags. Its quantity totals are nullable, and it adds
 * IsQuantityAggregateAvailable, RemainingPercent and a lifecycle flag.
 */
using OMS.Shared.Common.Helpers;
using OMS.UnitOfMeasure.Models;
using System.Collections.Generic;

namespace OMS.Models.Shared.Bill.ProfitAndLoss
{
    public class BillProfitAndLossTotalDto
    {
        public long BillId { get; set; }

        /// <summary>
        /// Null quantities become 0 through GetValueOrDefault before reaching
        /// BillProfitAndLossMathHelper.PerPiece, so a missing ReceivedQty or SoldQty is treated as
        /// zero.
        /// </summary>
        public decimal BillCostPerPiece => BillProfitAndLossMathHelper.PerPiece(BillCost, ReceivedQty.GetValueOrDefault());

        public decimal SoldCostPerPiece => BillProfitAndLossMathHelper.PerPiece(SoldCost, SoldQty.GetValueOrDefault());

        public decimal NetSalesPerPiece => BillProfitAndLossMathHelper.PerPiece(NetSales, SoldQty.GetValueOrDefault());

        public decimal ProfitLossPerPiece => BillProfitAndLossMathHelper.PerPiece(ProfitLoss, SoldQty.GetValueOrDefault());

        public bool HasMixedSource { get; set; }

        public bool HasUnattributedQuantity { get; set; }

        public bool HasOverReceivedQty { get; set; }

        public bool HasOverReturnedQty { get; set; }

        public bool HasNegativeRemainingQty { get; set; }

        public decimal BillCost { get; set; }

        public decimal BaseSoldCost { get; set; }

        public decimal AllocatedLandedCost { get; set; }

        public decimal SoldCost { get; set; }

        public decimal NetSales { get; set; }

        public decimal ProfitLoss { get; set; }

        public decimal MarginPercent { get; set; }

        public decimal? SoldQty { get; set; }

        public decimal? ReceivedQty { get; set; }

        public decimal VendorReturnQty { get; set; }

        public decimal VendorReturnAmount { get; set; }

        public decimal? NetAvailableQty { get; set; }

        public decimal? UnsoldQty { get; set; }

        /// <summary>
        /// Stored rather than computed, unlike the summary DTO, where RemainingCost is UnsoldQty
        /// times bill cost per piece.
        /// </summary>
        public decimal RemainingCost { get; set; }

        public decimal? SoldThroughPercent { get; set; }

        public decimal? RemainingPercent { get; set; }

        public bool IsQuantityAggregateAvailable { get; set; }

        public long? UnitOfMeasureId { get; set; }

        public UnitOfMeasureDto UnitOfMeasure { get; set; }

        public bool HasHistoricalUomLimitation { get; set; }

        public bool HasSourceQuantityMismatch { get; set; }

        /// <summary>
        /// Defaults to true, so a total that is never marked otherwise reports a complete
        /// lifecycle.
        /// </summary>
        public bool IsLifecycleComplete { get; set; } = true;
    }

}
