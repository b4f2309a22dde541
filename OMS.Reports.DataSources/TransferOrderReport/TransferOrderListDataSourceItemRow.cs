/*
 * Flat row of the transfer order list report. It combines order-level data (creation, statuses,
 * warehouses, and related customer, vendor and source orders) with one item's name, description,
 * pallet, unit and quantity. Statuses come in two forms: the enum-typed ItemStatus, Status and
 * PickedStatus, and the string SubStatus, NegativeInventorySubStatus and ReceiveStatus. It is the
 * element type of TransferOrderListDataSourceRow.Items.
 */
using System;
using DevExpress.DataAccess.ObjectBinding;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Enums.TransferOrder;

namespace OMS.Reports.DataSources.TransferOrderReport
{
    [HighlightedClass]
    public class TransferOrderListDataSourceItemRow
    {

        [HighlightedMember]
        public long? Id { get; set; }

        [HighlightedMember]
        public DateTime CreatedOn { get; set; }

        [HighlightedMember]
        public string CreatedBy { get; set; }

        [HighlightedMember]
        public string OrderNumber { get; set; }

        [HighlightedMember]
        public string SubStatus { get; set; }

        /// <summary>
        /// These three properties are enums rather than text, so an unset row reports each enum's
        /// zero value rather than null.
        /// </summary>
        [HighlightedMember]
        public TransferOrderItemStatus ItemStatus { get; set; }

        [HighlightedMember]
        public TransferOrderStatus Status { get; set; }

        [HighlightedMember]
        public string NegativeInventorySubStatus { get; set; }

        [HighlightedMember]
        public PickedStatus PickedStatus { get; set; }

        [HighlightedMember]
        public string Note { get; set; }

        [HighlightedMember]
        public string WarehouseNameFrom { get; set; }
        [HighlightedMember]
        public string WarehouseNameTo { get; set; }

        /// <summary>
        /// QtyString holds a quantity as text next to the numeric TotalQty, and the type does not
        /// keep the two in step.
        /// </summary>
        [HighlightedMember]
        public string QtyString { get; set; }

        [HighlightedMember]
        public decimal TotalQty { get; set; }

        [HighlightedMember]
        public string ItemName { get; set; }

        [HighlightedMember]
        public string Description { get; set; }
        
        [HighlightedMember]
        public string PalletNumber { get; set; }

        [HighlightedMember]
        public string UnitOfMeasureAbbreviation { get; set; }

        [HighlightedMember]
        public string TransferRequestType { get; set; }

        [HighlightedMember]
        public string SourceOrders { get; set; }

        [HighlightedMember]
        public string CustomerName { get; set; }

        [HighlightedMember]
        public string VendorName { get; set; }

        [HighlightedMember]
        public string ReferenceNumber { get; set; }

        [HighlightedMember]
        public string ReceiveStatus { get; set; }        
        
        [HighlightedMember]
        public string SaleOrderNumber { get; set; }      
        
        [HighlightedMember]
        public string WorkOrderNumber { get; set; }
        
    }
}
