/*
 * One scanned item: item id, quantity, production lot, search term, exception and secondary logs,
 * image, manufacturer part number and owning ticket, all optional except quantity.
 */
using System;

namespace OMS.Models.Shared.WorkOrder
{
    public class WorkOrderScanItemContract
    {
        public Int64? ItemId {get;set;}
        public Decimal ScannedQty {get;set;}
        public String? ProductionLot {get;set;}
        public String? SearchTerm {get;set;}
        public String? ExceptionLog {get;set;}
        public String? SecondaryLog {get;set;}
        public Int64? ImageId { get; set; }
        public String? ManufacturerPartNumber { get; set; }
        public Int64? WorkOrderTicketId { get; set; }
    }
}
