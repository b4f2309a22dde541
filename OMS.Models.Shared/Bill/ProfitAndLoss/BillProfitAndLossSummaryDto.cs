/*
 * Per-bill-item profit-and-loss summary. It covers received quantity and bill cost; sold,
 * vendor-returned, linked, unattributed, net available and unsold quantities; the sold-cost chain,
 * sales, profit and margin; and flags for conditions such as over-received or over-returned
 * quantities and unit-of-measure limits. Five values are computed on read rather than set.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Helpers;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.Bill.ProfitAndLoss
{
    public class BillProfitAndLossSummaryDto : BaseDto
    {
        /// <summary>
        /// Bill cost per piece is based on ReceivedQty, while the three sold-side per-piece values
        /// below use SoldQty; all go through BillProfitAndLossMathHelper.PerPiece.
        /// </summary>
        public decimal BillCostPerPiece => BillProfitAndLossMathHelper.PerPiece(BillCost, ReceivedQty);

        /// <summary>
        /// Values unsold stock at bill cost per piece: for example, UnsoldQty 4 with
        /// BillCostPerPiece 2.50 gives 10.00. The total DTO stores RemainingCost as a plain
        /// property instead.
        /// </summary>
        public decimal RemainingCost => UnsoldQty * BillCostPerPiece;

        public decimal SoldCostPerPiece => BillProfitAndLossMathHelper.PerPiece(SoldCost, SoldQty);

        public decimal NetSalesPerPiece => BillProfitAndLossMathHelper.PerPiece(NetSales, SoldQty);

        public decimal ProfitLossPerPiece => BillProfitAndLossMathHelper.PerPiece(ProfitLoss, SoldQty);

        public long BillItemId { get; set; }

        public int Index { get; set; }

        public long? ItemId { get; set; }

        public string ItemName { get; set; }

        public string ItemDescription { get; set; }

        public long? UnitOfMeasureId { get; set; }

        public UnitOfMeasureDto UnitOfMeasure { get; set; }

        public bool HasMixedSource { get; set; }

        public bool HasResoldReturnSource { get; set; }

        public bool HasUnattributedQuantity { get; set; }

        public bool HasOverReceivedQty { get; set; }

        public bool HasOverReturnedQty { get; set; }

        public bool HasNegativeRemainingQty { get; set; }

        public decimal ReceivedQty { get; set; }

        public decimal BillCost { get; set; }

        public decimal SoldQty { get; set; }

        public decimal VendorReturnQty { get; set; }

        public decimal VendorReturnAmount { get; set; }

        public decimal LinkedSourceQty { get; set; }

        public decimal UnattributedQty { get; set; }

        public decimal UnattributedNetSales { get; set; }

        public decimal NetAvailableQty { get; set; }

        public decimal UnsoldQty { get; set; }

        public bool IsBillInventoryAttributable { get; set; }

        public bool HasHistoricalUomLimitation { get; set; }

        public bool HasSourceQuantityMismatch { get; set; }

        public decimal BaseSoldCost { get; set; }

        public decimal AllocatedLandedCost { get; set; }

        public decimal SoldCost { get; set; }

        public decimal NetSales { get; set; }

        public decimal ProfitLoss { get; set; }

        public decimal MarginPercent { get; set; }

        /// <summary>
        /// Nullable, unlike the other percentage here, so it can be left unset.
        /// </summary>
        public decimal? SoldThroughPercent { get; set; }
    }
}
