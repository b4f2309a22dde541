using OMS.Models.Shared.Base;
using OMS.Models.Shared.SaleOrder.ReserveInfo;
using OMS.UnitOfMeasure.Models.Item;
using System;

namespace OMS.Models.Shared.TransferOrder.ReserveInfo
{
    /// <summary>
    /// Reservation line for one transfer order item.
    /// </summary>
    public class ReserveTransferOrderItemModel : IdModel, IUomReserveTransferOrderItem
    {
        /// <summary>
        /// Qty currently ordered excluding reservations
        /// </summary>
        public decimal Ordered { get; set; }

        /// <summary>
        /// Allocate Qty
        /// </summary>
        public decimal? AllocateQty { get; set; }

        /// <summary>
        /// Qty to Reserve
        /// </summary>
        public decimal? Qty => AllocateQty.HasValue ? AllocateQty.Value : null;

        /// <summary>
        /// Unit of measure
        /// </summary>
        public long? UnitOfMeasureId { get; set; }

        /// <summary>
        /// Cost to use
        /// </summary>
        public decimal? AdjustmentCost { get; set; }

        /// <summary>
        /// Adjust Qty
        /// </summary>
        public decimal? AdjustmentQty { get; set; }

        /// <summary>
        /// Location identifier
        /// </summary>
        public long? LocationId { get; set; }

        /// <summary>
        /// Pallet If for which need to made adjustment
        /// </summary>
        public long? PalletId { get; set; }

        /// <summary>
        /// Reason for the inventory Adjustment
        /// </summary>
        public string Reason { get; set; }

        /// <summary>
        /// Indicate wich action need to do with item
        /// </summary>
        public ReserveItemAction Action { get; set; }
    }
}
