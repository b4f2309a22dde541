/*
 * Base model for a sale order line that implements IDiscountableItem, so discount code can work on
 * it through that interface. It groups the line's item and quantities (ordered, original draft,
 * case pack and pallet figures, available, non-available, invoiced, shipped, cancelled, printed),
 * its pricing, tax and discount values, and its line, sub, expense and order statuses. It also
 * holds allocation settings with reservation info per source, grouping data and the link to a
 * related assembly order child item. All members are plain properties with no logic, so every rule
 * about them lives in the code that fills and reads them.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Comparer;
using OMS.Shared.Common.Discount.Interfaces.Models.Item;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.AssemblyOrder;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Domain.Models.SaleOrders
{
    public class SaleOrderItemBaseModel : IdModel, IDiscountableItem
    {
        public long? ItemId { get; set; }

        public decimal RealAvailableQty { get; set; }

        /// <summary>
        /// Qty is the only property in this class that carries ComparerFormat, naming the
        /// QtyChangedComparison template and the Template formatting type for comparisons of this
        /// value.
        /// </summary>
        [ComparerFormat(TemplateCode = "QtyChangedComparison", FormattingType = ComparerFormattingType.Template)]
        public decimal? Qty { get; set; }

        public decimal? OriginalDraftQty { get; set; }
        public decimal? CasePack { get; set; }
        public decimal? QtyCasePack { get; set; }
        public decimal? CasePerPallet { get; set; }
        public decimal? NumberOfPallets { get; set; }
        public decimal? Weight { get; set; }
        public decimal? CaseRate { get; set; }
        public decimal? Rate { get; set; }
        /// <summary>
        /// AvailableQty and RealAvailableQty are non-nullable and default to 0, unlike most
        /// quantities here, so an unset value reads as zero rather than as absent.
        /// </summary>
        public decimal AvailableQty { get; set; }

        /// <summary>
        /// Used for sale orders which was imported from MR and has some negative/non-available items (sync with front side comparing by ItemId).
        /// </summary>
        public decimal NonAvailableQty { get; set; }

        public decimal? InvoicedQty { get; set; }
        public decimal Tax { get; set; }
        public decimal? Amount { get; set; }
        public decimal? TotalAmount { get; set; }
        public bool IsDiscountApplied { get; set; }
        public bool IsDropShip { get; set; }
        public bool VoidedByPurchaseOrderItem { get; set; }
        public decimal ShippedQty { get; set; }

        /// <summary>
        /// Cancelled qty.
        /// </summary>
        public decimal? CancelledQty { get; set; }

        /// <summary>
        /// Printed out qty.
        /// </summary>
        public decimal PrintedQty { get; set; }

        public bool Consignment { get; set; }

        public long? GroupId { get; set; }

        public decimal? OrderedInGroup { get; set; }

        public SaleOrderItemStatus Status { get; set; }

        public SaleOrderItemSubStatus SubStatus { get; set; }

        public DateTime? EstTimeOfArrival { get; set; }

        public NegativeInventorySubStatus NegativeInventorySubStatus { get; set; }

        /// <summary>
        /// ExpenseStatus uses the same SaleOrderItemStatus enum as Status but is stored as a
        /// separate value.
        /// </summary>
        public SaleOrderItemStatus ExpenseStatus { get; set; }

        public SaleOrderStatus SaleOrderStatus { get; set; }

        public AllocationType AllocationType { get; set; }

        public AddIntoExistingPurchaseOrderModel AddIntoExistingPurchaseOrder { get; set; }

        public NotReserveAllocationSubType NotReserveAllocationSubType { get; set; }


        /// <summary>
        /// Reservation info is kept per source. In-stock entries use InStockReservationModel,
        /// transfer request entries use WarehouseQtyModel, and purchase order and production line
        /// request entries use QtyModel. None of these lists is initialized here, so each may be
        /// null until a caller assigns it.
        /// </summary>
        public IList<InStockReservationModel> InStockReservationInfo { get; set; }
        public IList<QtyModel> PurchaseOrderReservationInfo { get; set; }
        public IList<QtyModel> ProductionLineRequestReservationInfo { get; set; }
        public IList<WarehouseQtyModel> TransferRequestReservationInfo { get; set; }
        public decimal? ItemCost { get; set; }


        public string UniqueSystemIdentificator { get; set; }


        public PriceLevelType PriceLevelType { get; set; }

        public int OpenUserTasksCount { get; set; }

        public bool HasLinkedQuotes { get; set; }

        /// <summary>
        /// Tells that item was processed in somewhere (for e.x. changed, created, deleted).
        /// </summary>
        public bool IsProcessed { get; set; }

        /// <summary>
        /// Discount sum.
        /// </summary>
        public decimal? DiscountAmount { get; set; }

        /// <summary>
        /// Discount rate, %.
        /// </summary>
        public decimal? DiscountRate { get; set; }

        /// <summary>
        /// Customer applied discount group all.
        /// </summary>
        public bool DiscountAppliedToGroup { get; set; }

        /// <summary>
        /// Using for calculate tax.
        /// </summary>
        public bool DiscountTaxable { get; set; }

        /// <summary>
        /// Whether PO request can be created.
        /// </summary>
        public bool CanCreatePoRequest { get; set; }

        public int Index { get; set; }

        public OrderItemGroupMode OrderItemGroupMode { get; set; }

        #region Related AssemblyOrder

        /// <summary>
        /// The related child item id and its status are both nullable, while IsAssemblyItemChild is
        /// a flag stored separately from them.
        /// </summary>
        public long? RelatedAssemblyOrderChildItemId { get; set; }

        public AssemblyOrderItemStatus? RelatedAssemblyOrderChildItemStatus { get; set; }

        public bool IsAssemblyItemChild { get; set; }

        #endregion
    }
}
