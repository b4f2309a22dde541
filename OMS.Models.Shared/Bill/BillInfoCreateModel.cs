/*
 * Carries a flat record for creating a bill: vendor, number, terms and dates, one item line with
 * warehouse and location, and one expense account with its amount. Each vendor, warehouse and item
 * appears both as a name string and as an optional id.
 */
using OMS.Shared.Common.Enums.EmailTemplate;
using System;

namespace OMS.Models.Shared.Bill
{
    public class BillInfoCreateModel
    {
        public string Vendor { get; set; }
        public long? VendorId { get; set; }
        public string BillNumber { get; set; }
        public long? BillId { get; set; }
        public string PaymentTerm { get; set; }
        /// <summary>
        /// BillDate and DueDate are not nullable, so a value never set arrives as DateTime.MinValue
        /// rather than null.
        /// </summary>
        public DateTime BillDate { get; set; }
        public DateTime DueDate { get; set; }
        public string Warehouse { get; set; }
        public long? WarehouseId { get; set; }
        public string Item { get; set; }
        public long? ItemId { get; set; }
        public decimal ItemQty { get; set; }
        public string ItemLocation { get; set; }
        public decimal ItemCost { get; set; }
        public decimal? ItemAmount { get; set; }
        public string Account { get; set; }
        public decimal ExpenseAmount { get; set; }
        public string QbId { get; set; }
        public string QbSyncToken { get; set; }
    }
}
