/*
 * One vendor-credit row from Excel. It holds names as typed next to the ids they resolve to
 * (vendor, credit, warehouse, item, location, account), along with quantity, cost and amounts, the
 * Qb id and sync token, and an error flag with its reason.
 */
namespace OMS.Models.Shared.ExcelModels
{
    public class VendorCreditItemExcelInfo
    {
        public string Vendor { get; set; }
        public long? VendorId { get; set; }
        public string ReferenceNumber { get; set; }
        public string CreditNumber { get; set; }
        public long? CreditId { get; set; }
        public System.DateTime? ReturnDate { get; set; }
        public string Warehouse { get; set; }
        public long? WarehouseId { get; set; }
        public string ItemName { get; set; }
        public long? ItemId { get; set; }
        public long? ItemUnitOfMeasureId { get; set; }
        public decimal? ItemQty { get; set; }
        public string ItemLocation { get; set; }
        public long? ItemLocationId { get; set; }
        public decimal? ItemCost { get; set; }
        public decimal? ItemAmount { get; set; }
        public string Account { get; set; }
        public long? AccountId { get; set; }
        public decimal? ExpenseAmount { get; set; }
        
        public string QbId { get; set; }
        public string QbSyncToken { get; set; }

        /// <summary>
        /// Error flags the row; ErrorReason holds the text that goes with it.
        /// </summary>
        public bool Error { get; set; }

        public string ErrorReason { get; set; }
    }
}
