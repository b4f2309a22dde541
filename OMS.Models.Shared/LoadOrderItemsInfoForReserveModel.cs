/*
 * Holds the criteria for loading sale and transfer order lines for reservation: four show flags,
 * order and line id lists, an optional pick order, optional statuses, and line statuses for the
 * bulk update.
 */
using System.Collections.Generic;
using OMS.Models.Shared.SaleOrder;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Models.Shared

{
    public class LoadOrderItemsInfoForReserveModel
    {
        /// <summary>
        /// The four id lists start empty rather than null, so callers can add to them or loop over
        /// them without null checks. Statuses and ItemInfos get no such default and stay null until
        /// set.
        /// </summary>
        public LoadOrderItemsInfoForReserveModel()
        {
            SaleOrderIds = new List<long>();
            SaleOrderItemIds = new List<long>();
            TransferOrderIds = new List<long>();
            TransferOrderItemIds = new List<long>();
        }


        public bool ShowReserved { get; set; }
        public bool ShowNonInventory { get; set; }
        public bool ShowService { get; set; }
        public bool ShowOutOfStock { get; set; }
        public IList<long> SaleOrderIds { get; set; }
        public IList<long> SaleOrderItemIds { get; set; }
        public IList<long> TransferOrderIds { get; set; }
        public IList<long> TransferOrderItemIds { get; set; }
        public long? PickOrderId { get; set; }

        /// <summary>When set, only lines in these statuses are loaded.</summary>
        public IList<SaleOrderItemStatus> Statuses { get; set; }

        /// <summary>Line statuses to store, read by the bulk status update.</summary>
        public IList<UpdateSaleOrderItemStatusModel> ItemInfos { get; set; }
    }
}
