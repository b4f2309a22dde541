/*
 * Gathers what a damaged-goods notice about a receipt carries: receipt, vendor and warehouse
 * details, the linked item return and vendor credit numbers, and the creating and last updating
 * user with name and email.
 */
using OMS.Models.Shared.Base;
using System;

namespace OMS.Models.Shared.ItemReceipt
{
    public class ItemReceiptDamagedGoodsNotificationInfo : IdModel
    {
        public string ReceiptNumber { get; set; }
        public string VendorName { get; set; }
        public string ReferenceNumber { get; set; }
        public DateTime? OrderDate { get; set; }
        public string Warehouse { get; set; }
        public long? WarehouseId { get; set; }
        public long? ItemReturnId { get; set; }
        public string ItemReturnNumber { get; set; }
        public long? VendorCreditId { get; set; }
        public string VendorCreditNumber { get; set; }
        /// <summary>
        /// CreatedBy is a plain long that reads 0 when unset, while UpdatedByUser is nullable.
        /// </summary>
        public long CreatedBy { get; set; }
        public string CreatedByUserName { get; set; }
        public string CreatedByUserEmail { get; set; }
        public long? UpdatedByUser { get; set; }
        public string UpdatedByUserName { get; set; }
        public string UpdatedByUserEmail { get; set; }

        /// <summary>
        /// Returns ReceiptNumber, which is null when it was never set.
        /// </summary>
        public override string ToString()
        {
            return ReceiptNumber;
        }
    }
}
