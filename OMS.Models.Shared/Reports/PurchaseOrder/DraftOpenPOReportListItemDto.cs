/*
 * Describes one row of the draft/open purchase order report: a numbered order's vendor, warehouse
 * and date, with its amount, payments and open balance, all three non-nullable decimals.
 */
using OMS.Models.Shared.Base;
using System;

namespace OMS.Models.Shared.Reports.PurchaseOrder
{
    public class DraftOpenPOReportListItemDto
        : NumberDto
    {
        public long? VendorId { get; set; }
        public string? VendorName { get; set; }
        public DateTime? Date { get; set; }
        public long? WarehouseId { get; set; }
        public string? WarehouseName { get; set; }
        public decimal Amount { get; set; }
        public decimal Payments { get; set; }
        public decimal OpenBalance { get; set; }
    }
}
