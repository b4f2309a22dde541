/*
 * Derives the status shown for a sale order line from its stored status, processed flag,
 * allocation type, item type, quantity and drop-ship settings, plus the order's status and type.
 * Convert is an ordered chain of early returns where the first matching rule wins, so moving a
 * check changes results. Some rules keep the stored status as-is; the rest map allocation types to
 * statuses. GetNotReservedStatus handles the None allocation type, choosing by item type and
 * not-reserve subtype.
 */
using OMS.Domain.Models.SaleOrders.Cost;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;

namespace OMS.ViewModels.SaleOrder.Edit.Converters
{
    public static class SaleOrderItemStatusConverter
    {
        public static SaleOrderItemStatus Convert(
            Domain.Models.SaleOrders.SaleOrderItemModel model,
            SaleOrderStatus? saleOrderStatus,
            SaleOrderType saleOrderType,
            bool forceUpdateStatus = false)
        {
            // Temporary and tech-tip lines always keep their status. A processed line keeps its
            // status unless forceUpdateStatus is set, because && binds tighter than ||.
            if (model.Status == SaleOrderItemStatus.TemporaryLineItem || model.Status == SaleOrderItemStatus.TechTips 
                || model.IsProcessed && !forceUpdateStatus)
            {
                return model.Status;
            }

            // Credit-return, changed and cancelled lines keep their status while they have no
            // allocation (NotAllocated or None).
            if ((model.Status == SaleOrderItemStatus.CreditReturnAllocatedBackInStock || model.Status == SaleOrderItemStatus.QtyChanged
                     || model.Status == SaleOrderItemStatus.ItemChanged || model.Status == SaleOrderItemStatus.CancelledItem)
                && (model.AllocationType == AllocationType.NotAllocated || model.AllocationType == AllocationType.None))
            {
                return model.Status;
            }

            // A processed line gets past here only when the caller forced an update.
            if (model.AllocationType == AllocationType.NotAllocated && !model.IsProcessed)
            {
                return SaleOrderItemStatus.NotReserved;
            }

            if (model.AllocationType == AllocationType.ReservedTestFlight && !model.IsProcessed)
            {
                return SaleOrderItemStatus.WaitingForTestFlightProcessing;
            }

            // Credit orders keep the stored status once the allocation checks above have passed.
            if (saleOrderType == SaleOrderType.Credit)
            {
                return model.Status;
            }

            if (model.Status == SaleOrderItemStatus.CreditReturnNotAllocatedBackInStock || model.Status == SaleOrderItemStatus.CreditReturnAllocatedBackInStock)
            {
                return model.Status;
            }

            // After this check, the item-type tests below never see a null Item.
            if (model.Item == null || model.Item.Type == ItemType.Group)
            {
                return SaleOrderItemStatus.NA;
            }

            if (model.Qty is null or 0)
            {
                return SaleOrderItemStatus.NA;
            }

            // Example: a Qty of -2 gives CancellationProcessed, while 0 or null gave NA just
            // above.
            if (model.Qty < 0)
            {
                return SaleOrderItemStatus.CancellationProcessed;
            }
            
            if (model.IsDropShip && model.NotReserveAllocationSubType == NotReserveAllocationSubType.Regular)
            {
                return SaleOrderItemStatus.NotReserved;
            }

            // Inventory and service items never reach the switch. Any allocation type not tested
            // below, OpenPO for instance, yields WaitingForLot for them.
            if (model.Item.Type == ItemType.InventoryItem || model.Item.Type.IsServiceType())
            {
                // reserved - No Open PO 
                if (model.AllocationType == AllocationType.None)
                {
                    // For these item types GetNotReservedStatus returns WaitingForAllocate when
                    // the order status is known, and NA otherwise.
                    return GetNotReservedStatus(model, saleOrderStatus);
                }

                // reserved - No Available Inventory
                if (model.AllocationType == AllocationType.NoAvailableInventory)
                {
                    return SaleOrderItemStatus.NotReserved;
                }

                // reserved - Incomplete / Pending BOM Components
                if (model.AllocationType == AllocationType.BillOfMaterial || model.AllocationType == AllocationType.MtoBillOfMaterial || model.AllocationType == AllocationType.MtoSharedBillOfMaterial)
                {
                    return SaleOrderItemStatus.WaitingForSubAllocate;
                }

                // reserved - Waiting For Light Roast
                if (model.AllocationType == AllocationType.LightRoast)
                {
                    return SaleOrderItemStatus.WaitingForLightRoast;
                }

                return SaleOrderItemStatus.WaitingForLot;
            }

            // Reached only for item types other than inventory and service. The NotAllocated and
            // ReservedTestFlight arms apply only to processed lines under a forced update, since
            // unprocessed ones returned earlier. Unknown values give NA.
            return model.AllocationType switch
            {
                AllocationType.NotSet => SaleOrderItemStatus.NA,
                AllocationType.Manufacture => SaleOrderItemStatus.WaitingForLot,
                AllocationType.OpenPO => SaleOrderItemStatus.ReservedOpenPo,
                AllocationType.OpenKit => SaleOrderItemStatus.ReservedOpenPo,
                AllocationType.OpenProdKit => SaleOrderItemStatus.ReservedOpenPo,
                AllocationType.StockPO => SaleOrderItemStatus.WaitingForSubAllocate,
                AllocationType.DropShip => SaleOrderItemStatus.NotReserved,
                AllocationType.NoAvailableInventory => SaleOrderItemStatus.NotReserved,
                AllocationType.BillOfMaterial => SaleOrderItemStatus.WaitingForSubAllocate,
                AllocationType.MtoBillOfMaterial => SaleOrderItemStatus.WaitingForSubAllocate,
                AllocationType.MtoSharedBillOfMaterial => SaleOrderItemStatus.WaitingForSubAllocate,
                AllocationType.LightRoast => SaleOrderItemStatus.WaitingForLightRoast,
                AllocationType.InStockPowerOrderBlend => SaleOrderItemStatus.WaitingForLightRoast,
                AllocationType.MtoSharedLightRoast => SaleOrderItemStatus.WaitingForLightRoast,
                AllocationType.MtoLightRoast => SaleOrderItemStatus.WaitingForLightRoast,
                AllocationType.NotAllocated => SaleOrderItemStatus.NotReserved,
                AllocationType.ReservedTestFlight => SaleOrderItemStatus.WaitingForTestFlightProcessing,
                AllocationType.None => GetNotReservedStatus(model, saleOrderStatus),
                _ => SaleOrderItemStatus.NA
            };
        }

        /// <summary>
        /// A missing order status or item gives NA. The default NAThirdPartyWarehouse also covers
        /// Regular, FutureAllocation and any unlisted subtype. Only callers from the switch get
        /// past the first branch, because callers from the inventory/service block always hit it.
        /// </summary>
        private static SaleOrderItemStatus GetNotReservedStatus(Domain.Models.SaleOrders.SaleOrderItemModel model, SaleOrderStatus? saleOrderStatus)
        {
            if (!saleOrderStatus.HasValue || model.Item == null)
            {
                return SaleOrderItemStatus.NA;
            }

            var orderItemStatus = SaleOrderItemStatus.NAThirdPartyWarehouse;

            if (model.Item.Type == ItemType.InventoryItem || model.Item.Type.IsServiceType())
            {
                orderItemStatus = SaleOrderItemStatus.WaitingForAllocate;
            }
            else if (model.NotReserveAllocationSubType == NotReserveAllocationSubType.Regular)
            {
                orderItemStatus = SaleOrderItemStatus.NAThirdPartyWarehouse;
            }
            else if (model.NotReserveAllocationSubType == NotReserveAllocationSubType.FutureAllocation)
            {
                orderItemStatus = SaleOrderItemStatus.NAThirdPartyWarehouse;
            }
            else if (model.NotReserveAllocationSubType == NotReserveAllocationSubType.SpecialOrder)
            {
                orderItemStatus = SaleOrderItemStatus.SpecialOrderNotReserved;
            }
            else if (model.NotReserveAllocationSubType == NotReserveAllocationSubType.Preview)
            {
                orderItemStatus = SaleOrderItemStatus.Preview;
            }
            else if (model.NotReserveAllocationSubType == NotReserveAllocationSubType.MemoOut)
            {
                orderItemStatus = SaleOrderItemStatus.MemoOut;
            }
            return orderItemStatus;
        }
    }
}
