/*
 * Flat row describing one work order ticket for use as a data source: ticket number, stage and
 * machine, the item with barcodes, UPC and descriptions, work order number, quantities and unit of
 * measure, ship order and customer PO numbers, ticket barcode, manufacturing date, status, and
 * sale order addresses, descriptions and customers.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.WorkOrder;
using OMS.UnitOfMeasure.Models;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.WorkOrder
{
    public class WorkOrderTicketDataSourceItem
    {
        public Int64? RequestId {get;set;}
        public Int64 TicketId {get;set;}
        public String? TicketNumber {get;set;}
        public String? Stage {get;set;}
        public String? Machine {get;set;}
        public Int64 ItemId {get;set;}
        public String? ItemName {get;set;}
        public String? ItemBarcode {get;set;}
        public String? ItemBarcodeForPrint {get;set;}
        public String? ItemUPC {get;set;}
        public String? Description {get;set;}
        public String? SecondaryDescription {get;set;}

        public String? WorkOrderNumber {get;set;}

        /// <summary>
        /// Qty and ReceiveQty default to zero, while QtyUnitOfMeasure and
        /// WorkOrderUnitOfMeasureCoef may be null.
        /// </summary>
        public Decimal Qty {get;set;}
        public Decimal ReceiveQty {get;set;}
        public Decimal? QtyUnitOfMeasure {get;set;}
        public Int64? UnitOfMeasureId {get;set;}
        public UnitOfMeasureDto? UnitOfMeasure { get; set; }

        public String? UnitOfMeasureName {get;set;}

        public String? ShipOrderNumber {get;set;}
        public String? CustomerPoNumber {get;set;}

        public String? WorkOrderTicketBarcode {get;set;}
        public DateTime? MfgDate {get;set;}
        public WorkOrderTicketStatus Status {get;set;}

        public Decimal? WorkOrderUnitOfMeasureCoef { get; set; }

        public String? SaleOrderFormattedAddresses {get;set;}
        public String? WorkOrderDescription {get;set;}
        public String? SaleOrderDescription {get;set;}
        /// <summary>
        /// SaleOrderItemIds is a property starting empty; SaleOrders and Customers below are public
        /// fields, not properties, and also start empty.
        /// </summary>
        public IList<Int64> SaleOrderItemIds {get;set;} = new List<Int64>();

        public IList<NameDto> SaleOrders = new List<NameDto>();

        public IList<NameDto> Customers = new List<NameDto>();
    }
}
